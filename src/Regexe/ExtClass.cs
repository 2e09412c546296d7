/*
 * Small WinForms extension helpers. They attach and read typed objects on TreeNode tags, highlight
 * a RichTextBox range without moving the user's selection, and list all controls of one type in a
 * control tree.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Regexe
{
    internal static class ExtClass
    {
        /// <summary>
        /// Stores refobj in Tag and returns the same node, so creating and tagging a node can be
        /// chained.
        /// </summary>
        public static TreeNode SetRef(this TreeNode Me, object refobj)
        {
            Me.Tag = refobj;
            return Me;
        }

        public static T RefObj<T>(this TreeNode Me)
        {
            // The cast throws if Tag holds an object that is not a T.
            return (T)Me.Tag;
        }

        /// <summary>
        /// Sets the background colour of length characters from start, then restores the previous
        /// selection. Returns start when a highlight was applied. Returns -1 for a negative start,
        /// or when color equals the control's own background, meaning the range was cleared.
        /// </summary>
        public static int Colorize(this RichTextBox Me, Color color, int start, int length = 1)
        {
            if (start < 0)
                return -1;

            // 保存校验色块前的光标位置
            var selectionStart = Me.SelectionStart;
            var selectionLength = Me.SelectionLength;

            // 选定要着色的文本
            Me.SelectionStart = start;
            Me.SelectionLength = length;

            // 蒙板着色文本
            Me.SelectionBackColor = color;

            // 恢复校验色块前的光标位置
            Me.SelectionStart = selectionStart;
            Me.SelectionLength = selectionLength;

            // 着色与控件背景色不同时返回起始位置
            return Me.BackColor != color ? start : -1;
        }

        /// <summary>
        /// Walks the tree depth-first, yielding Me first when it is a T and then the matching
        /// descendants in child order.
        /// </summary>
        public static IEnumerable<T> FlattenControl<T>(this Control Me) where T : Control
        {
            if (Me is T)
                yield return (T)Me;

            foreach (var child in Me.Controls.Cast<Control>().SelectMany(c => FlattenControl<T>(c)))
            {
                if (child is T)
                    yield return child;
            }
        }
    }
}

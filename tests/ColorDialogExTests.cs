/*
 * Checks where ShowDialogEx places a ColorDialog relative to its owner. Each test opens its
 * dialogs from the Shown handler of an owner form placed at a fixed position. A timer records each
 * dialog's offset and closes it with OK, and closing the owner then ends the message loop.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Regexe.Tests
{
    public class ColorDialogExTests
    {
        [Fact]
        public void ShowDialogExOpensTheDialogAtTheOwnersTopRight()
        {
            Point offset;
            Assert.Equal(DialogResult.OK, ShowFromOwner(owner => new ColorDialog().ShowDialogEx(owner), out offset));
            Assert.Equal(Point.Empty, offset);
        }

        [Fact]
        public void ShowDialogExWithoutOwnerAfterAnOwnedOneLeavesTheDialogWhereItOpens()
        {
            Point offset;
            ShowFromOwner(owner =>
            {
                new ColorDialog().ShowDialogEx(owner);
                return new ColorDialog().ShowDialogEx();
            }, out offset);
            Assert.NotEqual(Point.Empty, offset);
        }

        // A timer closes each dialog with OK on its second tick, noting its offset from the owner's top-right.
        private static DialogResult ShowFromOwner(Func<Form, DialogResult> show, out Point offset)
        {
            using (var owner = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(40, 60), Size = new Size(300, 200) })
            using (var timer = new Timer { Interval = 200, Enabled = true })
            {
                var result = DialogResult.None;
                var seen = Point.Empty;
                Form open = null;
                timer.Tick += (sender, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != owner);
                    // The first tick only notes the dialog. A dialog seen on two ticks in a row is
                    // measured and closed, which gives it one 200 ms interval to settle.
                    if (dialog != null && dialog == open)
                    {
                        // Measured from the owner's right edge and top, so Point.Empty means the
                        // dialog's left edge meets the owner's right edge with the tops aligned.
                        seen = new Point(dialog.Left - owner.Right, dialog.Top - owner.Top);
                        dialog.DialogResult = DialogResult.OK;
                    }
                    open = dialog;
                };
                owner.Shown += (sender, e) =>
                {
                    result = show(owner);
                    owner.Close();
                };
                Application.Run(owner);
                // Lambdas cannot capture out parameters, hence the local seen, which ends up
                // holding the last dialog measured.
                offset = seen;
                return result;
            }
        }
    }
}

/*
 * Finds every match of the first argument's regular-expression pattern in the second argument's
 * text and shows them in a window: a rich text box holding the text, a tree with one node per
 * match, and a colour button. Selecting a node highlights that match in each rich text box on the
 * form, using the shared colour. The button's dialog replaces that colour only when it closes with
 * OK. With fewer than two arguments the program prints usage and exits with 1.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Regexe
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Example.exe PATTERN TEXT");
                return 1;
            }

            var colour = Color.Yellow;
            var form = new Form { Text = "Regexe example", Size = new Size(480, 240) };
            var matches = new TreeView { Dock = DockStyle.Left };
            var button = new Button { Dock = DockStyle.Bottom, Text = "Colour..." };
            form.Controls.AddRange(new Control[] { new RichTextBox { Dock = DockStyle.Fill, BackColor = Color.White, Text = args[1] }, matches, button });

            foreach (Match match in Regex.Matches(args[1], args[0]))
                matches.Nodes.Add(new TreeNode(match.Value).SetRef(match));

            button.Click += (sender, e) =>
            {
                var dialog = new ColorDialog { Color = colour };
                var result = dialog.ShowDialogEx(form);
                Console.WriteLine("{0} {1}", result, dialog.Color);
                if (result == DialogResult.OK)
                    colour = dialog.Color;
            };
            matches.AfterSelect += (sender, e) =>
            {
                var match = e.Node.RefObj<Match>();
                foreach (var box in form.FlattenControl<RichTextBox>())
                {
                    var start = box.Colorize(colour, match.Index, match.Length);
                    Console.WriteLine(start < 0 ? "{0}: {2} is the text's own background" : "{0} at {1}", match.Value, start, colour);
                }
            };

            Application.Run(form);
            return 0;
        }
    }
}

/*
 * Tests three extension helpers: attaching an object to a TreeNode and reading it back, colouring
 * a span of a RichTextBox, and listing the controls of one type in a control tree. The assembly
 * attribute stops tests from running in parallel, so the dialog tests' message loops never overlap
 * another test.
 */
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Regexe.Tests
{
    public class ExtClassTests
    {
        [Fact]
        public void SetRefAttachesTheObjectThatRefObjGivesBack()
        {
            var match = Regex.Match("a12", @"\d+");
            var node = new TreeNode(match.Value);

            Assert.Same(node, node.SetRef(match));
            Assert.Same(match, node.RefObj<Match>());
        }

        [Fact]
        public void ColorizeColoursTheSpanAndGivesTheSelectionBack()
        {
            using (var box = new RichTextBox { Text = "one two three", BackColor = Color.White })
            {
                box.CreateControl();
                box.Select(1, 2);
                // Colouring "two", from 4 with length 3, returns its start, 4, and restores the
                // earlier selection of 1 with length 2.
                Assert.Equal(4, box.Colorize(Color.Red, 4, 3));
                Assert.Equal(new[] { 1, 2 }, new[] { box.SelectionStart, box.SelectionLength });

                box.Select(4, 3);
                Assert.Equal(Color.Red, box.SelectionBackColor);

                // Colouring with the box's own white background, or from a negative start, returns
                // -1 and leaves the selection alone.
                Assert.Equal(-1, box.Colorize(Color.White, 8, 5));
                Assert.Equal(new[] { 4, 3 }, new[] { box.SelectionStart, box.SelectionLength });

                Assert.Equal(-1, box.Colorize(Color.Red, -1));
                Assert.Equal(new[] { 4, 3 }, new[] { box.SelectionStart, box.SelectionLength });
            }
        }

        [Fact]
        public void FlattenControlYieldsTheRootAndNestedControlsOfTheTypeDepthFirst()
        {
            var inner = new Panel { Name = "inner" };
            var first = new Panel { Name = "first" };
            first.Controls.Add(new Button());
            first.Controls.Add(inner);
            var root = new Panel { Name = "root" };
            root.Controls.Add(first);
            root.Controls.Add(new TextBox());
            root.Controls.Add(new Panel { Name = "second" });

            var names = root.FlattenControl<Panel>().Select(p => p.Name);

            // Depth first: root comes first and inner precedes second, while the Button and
            // TextBox are skipped.
            Assert.Equal(new[] { "root", "first", "inner", "second" }, names);
        }
    }
}

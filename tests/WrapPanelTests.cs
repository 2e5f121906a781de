/*
 * Lays out WrapPanels of fixed-size TextBlocks and compares the child slots, DesiredSize and
 * ShownChildren with worked positions. The cases are wrapping both ways, children out of room
 * (hidden, or placed past the edge), a panel arranged smaller than it was measured, and lookup by
 * Name after loading.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xunit;

// WrapPanel and GroupHeader keep process-wide registries.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class WrapPanelTests
    {
        static WrapPanel.WrapPanel Layout(string name, Orientation orientation, bool showIncomplete,
            double width, double height, int count, double childWidth, double childHeight, params double[] more)
        {
            var panel = new WrapPanel.WrapPanel { Name = name, Orientation = orientation, ShowIncompleteChildren = showIncomplete };
            for (int i = 0; i < count; i++)
            {
                panel.Children.Add(new TextBlock { Width = childWidth, Height = childHeight });
            }
            // Children of other sizes follow, as width, height pairs.
            for (int i = 0; i < more.Length; i += 2)
            {
                panel.Children.Add(new TextBlock { Width = more[i], Height = more[i + 1] });
            }
            panel.Measure(new Size(width, height));
            panel.Arrange(new Rect(0, 0, width, height));
            return panel;
        }

        static string Slots(WrapPanel.WrapPanel panel)
        {
            return string.Join(" ", panel.Children.Select(c => LayoutInformation.GetLayoutSlot((FrameworkElement) c))
                .Select(r => $"{r.X},{r.Y},{r.Width},{r.Height}"));
        }

        [Fact]
        public void ChildrenWrapIntoRowsOrColumns()
        {
            // Two 40-wide children fill a 100-wide row, since a third would need 120, so rows
            // start at y 0, 30 and 60.
            var rows = Layout("rows", Orientation.Horizontal, false, 100, 100, 5, 40, 30);
            Assert.Equal("0,0,40,30 40,0,40,30 0,30,40,30 40,30,40,30 0,60,40,30", Slots(rows));
            Assert.Equal(5, rows.ShownChildren);

            // Three 30-high children fit a column (90 of 100), so the fourth starts a column at x
            // 40.
            var columns = Layout("columns", Orientation.Vertical, false, 100, 100, 5, 40, 30);
            Assert.Equal("0,0,40,30 0,30,40,30 0,60,40,30 40,0,40,30 40,30,40,30", Slots(columns));
            Assert.Equal(5, columns.ShownChildren);
        }

        [Fact]
        public void ChildOutOfSpaceIsHiddenUnlessIncompleteChildrenAreShown()
        {
            var hiding = Layout("hiding", Orientation.Horizontal, false, 100, 60, 3, 60, 30);
            Assert.Equal("0,0,60,30 0,30,60,30 0,0,0,0", Slots(hiding));
            Assert.Equal(2, hiding.ShownChildren);

            var showing = Layout("showing", Orientation.Horizontal, true, 100, 60, 3, 60, 30);
            // The third is placed at y 60 past the edge, yet ShownChildren counts only the two
            // that fit.
            Assert.Equal("0,0,60,30 0,30,60,30 0,60,60,30", Slots(showing));
            Assert.Equal(2, showing.ShownChildren);

            // A child too tall for its row, or too wide for its column, leaves the placed ones in the desired size.
            Assert.Equal(new Size(70, 40), Layout("tall", Orientation.Horizontal, false, 100, 50, 1, 60, 20, 70, 20, 20, 40).DesiredSize);
            Assert.Equal(new Size(40, 70), Layout("wide", Orientation.Vertical, false, 50, 100, 1, 20, 60, 20, 70, 40, 20).DesiredSize);

            // Arranged in less room than it was measured in, the panel hides what no longer fits.
            var shrunk = Layout("shrunk", Orientation.Horizontal, false, 100, 100, 3, 60, 30);
            // Three 30-high rows fit the 100 it was measured in, but only two fit in 60.
            shrunk.Arrange(new Rect(0, 0, 100, 60));
            Assert.Equal("0,0,60,30 0,30,60,30 0,0,0,0", Slots(shrunk));
        }

        [Fact]
        public void LoadedPanelIsFoundByName()
        {
            var panel = new WrapPanel.WrapPanel { Name = "lookup" };
            Assert.Null(WrapPanel.WrapPanel.GetWrapPanel("lookup"));
            // The first Measure raises Loaded, and only after it does the lookup find the panel.
            panel.Measure(new Size(10, 10));
            Assert.Same(panel, WrapPanel.WrapPanel.GetWrapPanel("lookup"));
            Assert.Null(WrapPanel.WrapPanel.GetWrapPanel("no such panel"));
        }
    }
}

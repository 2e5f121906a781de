/*
 * Drives a TallColumnsManager through a page wired as the example wires it: a 10-wide vertical
 * WrapPanel of 10 by 10 TextBlocks, with every fetch recorded. The tests expect the panel to be
 * filled, measured and arranged before each manager call returns. Storyboard.Begin raises
 * Completed at once, and Arrange raises LayoutUpdated back into the manager. They check the
 * letters, when the first page is bound, each fetch's skip and count, the Previous and Next states
 * and the resetting of headers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Xunit;

namespace Tests
{
    public class TallColumnsManagerTests
    {
        // A page as XAML would join it: a 10 x 30 vertical panel of 10 x 10 items shows three
        // records (five at Height 50), out of pages of at least five.
        sealed class Page
        {
            /// <summary>
            /// Each fetch as filter flag, letter, skip and count, so a test can see how far the
            /// manager moved.
            /// </summary>
            public readonly List<(bool, string, int, int)> Calls = new List<(bool, string, int, int)>();
            public readonly WrapPanel.WrapPanel Panel = new WrapPanel.WrapPanel { Orientation = Orientation.Vertical };
            public readonly Button Previous = new Button(), Next = new Button();
            public readonly ItemsControl Main = new ItemsControl(), Nav = new ItemsControl();
            public readonly Storyboard First = new Storyboard(), Second = new Storyboard();
            public readonly TallColumnsManager.TallColumnsManager<string, string> Manager;
            public double Height = 30;

            public Page(string name, bool wireFirstStoryboard, params string[] records)
            {
                // The panel, the manager and the header group all take the test's name, keeping
                // tests apart in the process-wide registries.
                Panel.Name = name;
                Manager = new TallColumnsManager.TallColumnsManager<string, string>(name, name, 5, Previous, Next,
                    Main, Nav, First, Second,
                    (filtering, letter, skip, count) =>
                    {
                        Calls.Add((filtering, letter, skip, count));
                        return records.Where(r => !filtering || r.StartsWith(letter)).Skip(skip).Take(count).ToList();
                    },
                    () => records.Select(r => r.Substring(0, 1)).Distinct().ToList());
                // The load test leaves this unwired so it can inspect the page between Load and
                // FirstStoryboard_Completed.
                if (wireFirstStoryboard)
                {
                    First.Completed += (s, e) => Manager.FirstStoryboard_Completed();
                }
                Panel.LayoutUpdated += (s, e) => Manager.MainWrapPanel_LayoutUpdated();
                // The binding: the list that the manager hands on fills the panel.
                Second.Completed += (s, e) =>
                {
                    Panel.Children.Clear();
                    foreach (string record in Bound)
                    {
                        Panel.Children.Add(new TextBlock { Text = record, Width = 10, Height = 10 });
                    }
                    Panel.Measure(new Size(10, Height));
                    Panel.Arrange(new Rect(0, 0, 10, Height));
                };
            }

            public List<string> Bound
            {
                get { return (List<string>) Main.DataContext; }
            }
        }

        /// <summary>
        /// Fourteen records over seven letters: three A, two B, four C, two D, and one each of E, F
        /// and G.
        /// </summary>
        static readonly string[] Names = { "Adam", "Alice", "Amy", "Bea", "Bob", "Carl", "Cid", "Cleo", "Cora", "Dan", "Dora", "Eve", "Fay", "Gus" };

        [Fact]
        public void LoadFillsNavigationAndBindsFirstPageWhenFirstStoryboardCompletes()
        {
            var page = new Page("load", false, Names);
            page.Manager.Load();
            Assert.Equal(new[] { "A", "B", "C", "D", "E", "F", "G" }, (List<string>) page.Nav.DataContext);
            Assert.Equal((false, (string) null, 0, 5), Assert.Single(page.Calls));
            Assert.Null(page.Main.DataContext);

            page.Manager.FirstStoryboard_Completed();
            Assert.Equal(Names.Take(5), page.Bound);
            // Three of the five fetched records fit the 30-high panel and more remain, so Next is
            // on.
            Assert.Equal(3, page.Panel.ShownChildren);
            Assert.True(page.Next.IsEnabled);
        }

        [Fact]
        public void LetterAndAllStartPagingOver()
        {
            var page = new Page("letter", true, Names);
            page.Manager.Load();
            page.Manager.NextButton_Click();
            Assert.True(page.Previous.IsEnabled);

            page.Manager.LetterButton_Click("C");
            Assert.Equal((true, "C", 0, 5), page.Calls.Last());
            Assert.Equal(new[] { "Carl", "Cid", "Cleo", "Cora" }, page.Bound);
            Assert.False(page.Previous.IsEnabled);

            page.Manager.NextButton_Click();
            // Three C names were shown, so Next skips 3 and only Cora is left.
            Assert.Equal(new[] { "Cora" }, page.Bound);
            Assert.True(page.Previous.IsEnabled);

            page.Manager.AllButton_Click();
            Assert.Equal((false, (string) null, 0, 5), page.Calls.Last());
            Assert.Equal(Names.Take(5), page.Bound);
            Assert.False(page.Previous.IsEnabled);
        }

        [Fact]
        public void NextMovesByTheShownRecordsAndPreviousGoesBackByThatSize()
        {
            var page = new Page("paging", true, Names);
            page.Manager.Load();
            page.Manager.NextButton_Click();
            Assert.Equal((false, (string) null, 3, 5), page.Calls.Last());
            page.Manager.NextButton_Click();
            // Skip is now 3 + 3 = 6: Cid, Cleo, Cora, Dan, Dora.
            Assert.Equal(Names.Skip(6).Take(5), page.Bound);

            page.Manager.PreviousButton_Click();
            // Previous steps back by the three shown, from 6 to 3, and fetches 3.
            Assert.Equal((false, (string) null, 3, 3), page.Calls.Last());
            Assert.Equal(new[] { "Bea", "Bob", "Carl" }, page.Bound);
            Assert.True(page.Previous.IsEnabled);
            page.Manager.PreviousButton_Click();
            Assert.Equal(Names.Take(3), page.Bound);
            Assert.False(page.Previous.IsEnabled);
        }

        [Fact]
        public void AtTheEndNextIsDisabledAndLeavesThePage()
        {
            var page = new Page("end", true, Names.Take(7).ToArray());
            page.Manager.Load();
            // Skip 3 gives Bea, Bob, Carl and Cid; three fit and one remains, so Next stays on.
            page.Manager.NextButton_Click();
            Assert.True(page.Next.IsEnabled);
            page.Manager.NextButton_Click();
            Assert.Equal(new[] { "Cid" }, page.Bound);
            Assert.False(page.Next.IsEnabled);

            // Called directly, as a disabled button would not allow, Next fetches from 6 + 1 = 7,
            // gets nothing and keeps the bound page.
            page.Manager.NextButton_Click();
            Assert.Equal((false, (string) null, 7, 5), page.Calls.Last());
            Assert.Equal(new[] { "Cid" }, page.Bound);
            // The empty fetch leaves no page size behind for Previous.
            page.Manager.PreviousButton_Click();
            Assert.Equal((false, (string) null, 3, 3), page.Calls.Last());

            // A panel that shows a whole fetch still moves on to the records after it.
            var full = new Page("full", true, Names.Take(10).ToArray()) { Height = 50 };
            full.Manager.Load();
            Assert.True(full.Next.IsEnabled);
            full.Manager.NextButton_Click();
            Assert.Equal(Names.Skip(5).Take(5), full.Bound);
            full.Manager.NextButton_Click();
            // Nothing lies past the tenth record, so the second Next keeps the page and turns Next
            // off.
            Assert.Equal(Names.Skip(5).Take(5), full.Bound);
            Assert.False(full.Next.IsEnabled);
        }

        [Fact]
        public void PageChangeResetsTheManagersGroupHeaders()
        {
            var page = new Page("headers", true, Names);
            page.Manager.Load();
            Assert.Equal("A", GroupHeaderTests.Show("headers", "Amy"));
            Assert.Equal("collapsed", GroupHeaderTests.Show("headers", "Alice"));

            // All changes the page, so the manager resets its group and A shows again.
            page.Manager.AllButton_Click();
            Assert.Equal("A", GroupHeaderTests.Show("headers", "Adam"));
        }
    }
}

/*
 * Checks that a GroupHeader, once measured, shows the first letter of its GroupingValue in its
 * template's TextBlock, that a following header of the same group and letter collapses, and that
 * ResetGroup lets the letter show again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xunit;

namespace Tests
{
    public class GroupHeaderTests
    {
        // A header as an item of a list creates it: measured once, which applies its template.
        internal static string Show(string groupName, string groupingValue)
        {
            // Each test uses its own group names, since the letters seen stay in a process-wide
            // registry.
            var header = new GroupHeader.GroupHeader { GroupName = groupName, GroupingValue = groupingValue };
            header.Measure(new Size(100, 100));
            var text = (TextBlock) VisualTreeHelper.GetChild(header, 0);
            Assert.Equal("GroupHeaderText", text.Name);
            return header.Visibility == Visibility.Visible ? text.Text : "collapsed";
        }

        [Fact]
        public void FirstItemOfEachLetterShowsTheLetter()
        {
            Assert.Equal("A", Show("names", "Adam"));
            Assert.Equal("collapsed", Show("names", "Alice"));
            Assert.Equal("B", Show("names", "Bob"));
            // An empty or null value has the empty letter.
            Assert.Equal("", Show("names", ""));
            Assert.Equal("collapsed", Show("names", null));
        }

        [Fact]
        public void EachGroupKeepsItsOwnLetterUntilReset()
        {
            Assert.Equal("A", Show("first", "Adam"));
            Assert.Equal("A", Show("second", "Amy"));
            // Amy in "second" leaves "first" still holding A, so Alice there collapses.
            Assert.Equal("collapsed", Show("first", "Alice"));

            GroupHeader.GroupHeader.ResetGroup("first");
            Assert.Equal("A", Show("first", "Arthur"));
        }
    }
}

/*
 * Reads records from the file named by the first argument, builds a vertical WrapPanel page in
 * code and hands a TallColumnsManager the page's controls plus two callbacks: one returns a slice
 * of the records, filtered by first character when asked, and one lists the distinct first
 * characters. Storyboard completion and the panel's LayoutUpdated are routed to the manager before
 * Load. After each console command reaches a click handler, Show refills the panel if the main
 * ItemsControl holds a new list, then prints the shown columns and the Previous and Next states.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Example
{
    /// <summary>
    /// The library's start: a page of the three parts, run in a console. It does what the page's
    /// XAML and Silverlight would do: it joins the parts, binds the records and lays them out.
    /// </summary>
    public static class Program
    {
        const string GroupName = "Names";
        const double PanelWidth = 200, PanelHeight = 100, ItemWidth = 100, LineHeight = 20;

        public static void Main(string[] args)
        {
            // Blank lines are dropped after trimming so that every record has a first character
            // for the Substring(0, 1) calls below, which throw on an empty string.
            List<string> records = File.ReadAllLines(args[0]).Select(line => line.Trim()).Where(line => line != "").ToList();

            /* The page */

            var panel = new WrapPanel.WrapPanel { Name = "MainWrapPanel", Orientation = Orientation.Vertical };
            var mainItems = new ItemsControl();
            var navItems = new ItemsControl();
            var previous = new Button();
            var next = new Button();
            var first = new Storyboard();
            var second = new Storyboard();
            // The first argument matches the panel's Name and the second the GroupName that the
            // headers in Fill get. The fetch callback takes a filter flag, a letter, a skip and a
            // count: with true, "C", 0 and 20 it returns up to 20 records starting with C. The
            // letters callback keeps file order.
            var manager = new TallColumnsManager.TallColumnsManager<string, string>("MainWrapPanel", GroupName, 20,
                previous, next, mainItems, navItems, first, second,
                (filtering, letter, skip, count) =>
                    records.Where(r => !filtering || r.Substring(0, 1) == letter).Skip(skip).Take(count).ToList(),
                () => records.Select(r => r.Substring(0, 1)).Distinct().ToList());
            // The first page is bound when FirstStoryboard_Completed runs, not by Load itself, and
            // Storyboard.Begin raises Completed at once.
            first.Completed += (sender, e) => manager.FirstStoryboard_Completed();
            // Every Arrange in Fill raises LayoutUpdated, so the manager sees each layout; the
            // tests show Next moving by the records the last layout showed.
            panel.LayoutUpdated += (sender, e) => manager.MainWrapPanel_LayoutUpdated();

            manager.Load();
            Console.WriteLine("Letters: " + string.Join(" ", (List<string>) navItems.DataContext));
            // bound holds the last list drawn. The reference comparison refills only when the
            // manager stored a different list object, so a command that leaves the page alone just
            // reprints it.
            object bound = null;
            void Show()
            {
                // The binding: a new list in the main ItemsControl's DataContext fills the panel.
                if (mainItems.DataContext != bound)
                {
                    bound = mainItems.DataContext;
                    Fill(panel, (List<string>) bound);
                }
                Print(panel, previous, next);
            }
            Show();

            /* Commands; a disabled button raises no Click */

            string command;
            while ((command = Console.ReadLine()) != null)
            {
                // RemoveEmptyEntries makes "letter  X" with extra spaces still give two words; the
                // other commands are compared as whole lines.
                string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (command == "next")
                {
                    if (next.IsEnabled)
                    {
                        manager.NextButton_Click();
                    }
                }
                else if (command == "previous")
                {
                    if (previous.IsEnabled)
                    {
                        manager.PreviousButton_Click();
                    }
                }
                else if (command == "all")
                {
                    manager.AllButton_Click();
                }
                else if (words.Length == 2 && words[0] == "letter")
                {
                    // The fetch compares a record's first character with this word, so a longer
                    // word matches no record.
                    manager.LetterButton_Click(words[1]);
                }
                else
                {
                    Console.WriteLine("Commands: next, previous, all, letter X");
                    continue;
                }
                Show();
            }
        }

        /* The ItemsControl's part: one item a record, then one layout pass */

        static void Fill(WrapPanel.WrapPanel panel, List<string> records)
        {
            panel.Children.Clear();
            foreach (string record in records)
            {
                var item = new StackPanel();
                // A collapsed header measures 0 high, so an item takes 40 units under a visible
                // header and 20 otherwise.
                item.Children.Add(new GroupHeader.GroupHeader { GroupingValue = record, GroupName = GroupName, Height = LineHeight });
                item.Children.Add(new TextBlock { Text = record, Width = ItemWidth, Height = LineHeight });
                panel.Children.Add(item);
            }
            panel.Measure(new Size(PanelWidth, PanelHeight));
            panel.Arrange(new Rect(0, 0, PanelWidth, PanelHeight));
        }

        /* The page as the panel placed it; hidden items were arranged into an empty rect */

        static void Print(WrapPanel.WrapPanel panel, Button previous, Button next)
        {
            // Items the panel hid have a zero-width slot and are skipped; the rest group by slot
            // X, one group per column, in child order.
            var columns = panel.Children.Cast<StackPanel>()
                .Where(item => LayoutInformation.GetLayoutSlot(item).Width > 0)
                .GroupBy(item => LayoutInformation.GetLayoutSlot(item).X).ToList();
            for (int i = 0; i < columns.Count; i++)
            {
                Console.WriteLine("Column " + (i + 1) + ": " + string.Join(", ", columns[i].Select(Describe)));
            }
            Console.WriteLine("Previous " + (previous.IsEnabled ? "enabled" : "disabled")
                + ", Next " + (next.IsEnabled ? "enabled" : "disabled"));
        }

        static string Describe(StackPanel item)
        {
            var header = (GroupHeader.GroupHeader) item.Children[0];
            string record = ((TextBlock) item.Children[1]).Text;
            // A visible header's letter comes from its template root TextBlock, giving for example
            // "[A] Adam".
            return header.Visibility == Visibility.Visible
                ? "[" + ((TextBlock) VisualTreeHelper.GetChild(header, 0)).Text + "] " + record : record;
        }
    }
}

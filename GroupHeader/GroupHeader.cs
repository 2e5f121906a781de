using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GroupHeader
{
    public class GroupHeader : Control
    {
        public static readonly DependencyProperty GroupingValueProperty =
    DependencyProperty.Register( "GroupingValue",
        typeof( string ),
        typeof( GroupHeader ),
        null
     );

        public static readonly DependencyProperty GroupNameProperty =
            DependencyProperty.Register( "GroupName",
            typeof( string ),
            typeof( GroupHeader ),
            null
    );

        /// <summary>
        /// Static, so every header in the app shares one last-seen letter per GroupName; headers
        /// with the same GroupName in different lists affect each other.
        /// </summary>
        private static Dictionary< string, string > currentGroupingValues = new Dictionary< string, string >();

        #region GroupingValue

        public string GroupingValue
        {
            get
            {
                return ( string ) GetValue(GroupingValueProperty);
            }
            set
            {

                SetValue( GroupingValueProperty, value );
            }
        }

        #endregion

        #region GroupName

        public string GroupName
        {
            get
            {
                return ( string ) GetValue(GroupNameProperty);
            }
            set
            {

                SetValue( GroupNameProperty, value );
            }
        }

        #endregion

        public GroupHeader()
        {
            DefaultStyleKey = typeof(GroupHeader);
            // The empty string is a valid dictionary key, so ungrouped headers still share one
            // group.
            GroupName = "";
        }

        /// <summary>
        /// Call before rebuilding a list, or its first item may compare equal to the letter left by
        /// the previous pass and stay hidden.
        /// </summary>
        public static void ResetGroup( string groupName )
        {
            currentGroupingValues.Remove( groupName );
        }

        // Overridden from the base Control class.
        public override void OnApplyTemplate()
        {
            // Only the first character is compared, so "Adam" and "Alice" share a group; an empty
            // or null GroupingValue has the empty letter.
            string firstLetter = string.IsNullOrEmpty(GroupingValue) ? "" : GroupingValue[0].ToString();
            string groupName = null;

            // A GroupName with no entry yet, after construction or ResetGroup, leaves groupName
            // null, so the first item always shows its header.
            if( currentGroupingValues.ContainsKey( GroupName ) )
            {
                groupName = currentGroupingValues[GroupName];
            }

            // Retrieve the first letter of the grouping value and check it against
            // the current letter.
            if( firstLetter != groupName )
            {
                // If they don't match, that means we've entered a new group.
                // Find the group header in the template and set its content to 
                // the new group title.
                var foundElement = GetTemplateChild("GroupHeaderText") as TextBlock;

                if( foundElement != null )
                {
                    foundElement.Text = firstLetter;
                }
                else
                {
                    // The template part may be a TextBlock, HyperlinkButton or Button; if none
                    // matches, the header still becomes visible with no letter set.
                    var foundElement2 = GetTemplateChild("GroupHeaderText") as HyperlinkButton;

                    if( foundElement2 != null )
                    {
                        foundElement2.Content = firstLetter;
                    }
                    else
                    {
                        var foundElement3 = GetTemplateChild("GroupHeaderText") as Button;

                        if( foundElement3 != null )
                        {
                            foundElement3.Content = firstLetter;
                        }
                    }
                }

                // Set explicitly because a reused control may have been collapsed earlier.
                Visibility = Visibility.Visible;

                // Save off the current letter.
                currentGroupingValues[GroupName]= firstLetter;
            }
            else
            {
                // If we're not in a new group, hide this control.
                Visibility = Visibility.Collapsed;
                // Zeroing the margin keeps a collapsed header from leaving a gap between items.
                Margin = new Thickness(0);
            }
        }
    }
}

using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using WrapPanel;
using GroupHeader;

namespace TallColumnsManager
{
    /* Database access delegates */

    public delegate List<T> DbGetMain<T>(bool filtering, string groupHeaderText,
        int skip, int count);

    public delegate List<G> DbGetNav<G>();

    /* Main class */

    public class TallColumnsManager<T, G>
    {

        /* Constructor */

        public TallColumnsManager(
            string NameMainWrapPanel,
            string NameGroupHeaderGroup,
            int minimumSizePage,
            Button PreviousButton,
            Button NextButton,
            ItemsControl MainItemsControl,
            ItemsControl NavItemsControl,
            Storyboard firstStoryboard, Storyboard secondStoryboard,
            DbGetMain<T> getMain, DbGetNav<G> getNav)
        {
            m_NameMainWrapPanel = NameMainWrapPanel;
            m_NameGroupHeaderGroup = NameGroupHeaderGroup;
            m_minimumSizePage = minimumSizePage;
            m_PreviousButton = PreviousButton;
            m_NextButton = NextButton;
            m_MainItemsControl = MainItemsControl;
            m_NavItemsControl = NavItemsControl;
            m_firstStoryboard = firstStoryboard;
            m_secondStoryboard = secondStoryboard;
            m_getMain = getMain;
            m_getNav = getNav;
        }

        /* Form load */

        public void Load()
        {
            // The navigation letters are filled before the first page is loaded.
            m_NavItemsControl.DataContext = m_getNav();

            Stage1_Letter(false /* not filtering */, null);
            m_firstStoryboard.Begin();
        }

        /* Button responses */

        public void LetterButton_Click(string groupHeaderText)
        {
            Stage1_Letter(true /* filtering */, groupHeaderText);
            m_firstStoryboard.Begin();
        }

        public void AllButton_Click()
        {
            Stage1_Letter(false /* not filtering */, null);
            m_firstStoryboard.Begin();
        }

        public void PreviousButton_Click()
        {
            Stage1_Previous();
            m_firstStoryboard.Begin();
        }

        public void NextButton_Click()
        {
            bool newRecordsAvailable = false;
            Stage1_Next(out newRecordsAvailable);
            // When no records remain, no animation runs and the current page stays as it is.
            if (newRecordsAvailable)
            {
                m_firstStoryboard.Begin();
            }
        }

        /* Responses to storyboard events */

        public void FirstStoryboard_Completed()
        {
            Stage2();
            m_secondStoryboard.Begin();
        }


       /* Respond to size changes in main WrapPanel */
        /* Enable or disable the Next button as appropriate */

        public void MainWrapPanel_LayoutUpdated()
        {
            int currentSize = CurrentPageSize();
            // Next stays enabled only while the known record count exceeds those before this page
            // plus those the panel shows, or while the panel shows a whole minimum page, after
            // which more may follow. With 50 fetched and 20 shown on the first page, 50 > 0 + 20,
            // so Next is on.
            bool bCond = ( m_totalAvailableRecords > (m_totalSkip + currentSize) ) || ( currentSize == m_minimumSizePage );
            m_NextButton.IsEnabled = bCond;
        }
        
        /* Private methods */

        private int CurrentPageSize()
        {
            WrapPanel.WrapPanel WP = WrapPanel.WrapPanel.GetWrapPanel(m_NameMainWrapPanel);
            if (null == WP)
            {
                // -1 means the named panel was not found.
                return -1;
            }
            return WP.ShownChildren;
        }

        /* Stage 1 of 2 for Letter: prepare for change */

        private void Stage1_Letter(bool filtering, string groupHeaderText)
        {
            m_groupHeaderText = groupHeaderText;
            m_filtering = filtering;
            m_totalSkip = 0;
            // A new letter or "all" starts paging over from the beginning, so the old page sizes
            // no longer apply.
            m_pageSizeStack.Clear();
            m_PreviousButton.IsEnabled = false;

            m_newList = m_getMain(m_filtering, m_groupHeaderText, 0, m_minimumSizePage);
            // The known total starts as whatever the first fetch returned, at most the minimum
            // page size.
            m_totalAvailableRecords = m_newList.Count;
        }

        /* Stage 1 of 2 for Previous: prepare for change */

        private void Stage1_Previous()
        {
            // Previous needs both a nonzero skip and a stacked page size. Otherwise it only
            // disables the button.
            bool bCond = ( (m_totalSkip > 0) && (m_pageSizeStack.Count > 0) );
            if (!bCond)
            {
                m_PreviousButton.IsEnabled = false;
                return;
            }
            // Go back by exactly the size the page had when it was left, so the earlier page gets
            // the same records. With stack [20, 18] and skip 38, popping 18 gives skip 20 and
            // fetches 18.
            int increaseCount = m_pageSizeStack.Pop();
            m_totalSkip -= increaseCount;
            m_newList = m_getMain(m_filtering, m_groupHeaderText, m_totalSkip, increaseCount);
            // Going back always leaves records ahead, so Next can be enabled.
            m_NextButton.IsEnabled = true;
            bCond = ((m_totalSkip > 0) && (m_pageSizeStack.Count > 0));
            if (!bCond)
            {
                m_PreviousButton.IsEnabled = false;
            }
        }

        /* Stage 1 of 2 for Next: prepare for change */

        private void Stage1_Next(out bool newRecordsAvailable)
        {
            newRecordsAvailable = false;

            /* Check number of records currently displayed */

            int decreaseCount = CurrentPageSize();

            /* Save it */

            m_pageSizeStack.Push(decreaseCount);

            /* Get next batch of records */

            int newTotalSkip = m_totalSkip + decreaseCount;
            // Fetch a full minimum page. The panel then shows only as many as fit, and that shown
            // count becomes this page's size on the next step.
            m_newList = m_getMain(m_filtering, m_groupHeaderText, newTotalSkip, m_minimumSizePage);
            newRecordsAvailable = (m_newList.Count > 0);

            if (newRecordsAvailable)
            {
                m_totalSkip = newTotalSkip;
                m_PreviousButton.IsEnabled = true;

                /* Update total record count if we now know how many there are */

                var tentativeTotalCount = (m_totalSkip + m_newList.Count);
                // The known total only grows. It is a lower bound built from what fetches have
                // returned, not a true count.
                if (m_totalAvailableRecords < tentativeTotalCount)
                {
                    m_totalAvailableRecords = tentativeTotalCount;
                }
            }
            else
            {
                /* No new records - don't leave this value stacked! */

                m_pageSizeStack.Pop();
                m_NextButton.IsEnabled = false;
            }
        }

        /* Stage 2 of 2: actually make the change */

        private void Stage2()
        {
            // The group headers are reset before the new records are bound, so they rebuild from
            // the new list.
            GroupHeader.GroupHeader.ResetGroup(m_NameGroupHeaderGroup);
            // This runs only after the fade-out has finished, so old records stay visible until
            // then. The list is held from stage 1 to here and then dropped, so nothing else keeps
            // a reference to it.
            m_MainItemsControl.DataContext = m_newList;
            m_newList = null;
        }

        /* Private data */

        private string m_NameMainWrapPanel;
        private string m_NameGroupHeaderGroup;
        private int m_minimumSizePage;
        private string m_groupHeaderText = null;
        private bool m_filtering = false;

        Button m_PreviousButton;
        Button m_NextButton;

        ItemsControl m_MainItemsControl;
        ItemsControl m_NavItemsControl;

        Storyboard m_firstStoryboard;
        Storyboard m_secondStoryboard;

        DbGetMain<T> m_getMain;
        DbGetNav<G> m_getNav;

        List<T> m_newList = null;

        int m_totalSkip = 0; // Size of previous pages, in number of records
        Stack<int> m_pageSizeStack = new Stack<int>(); // For tracking size of pages loaded
        int m_totalAvailableRecords = 0; // How many we know are there
    }
}

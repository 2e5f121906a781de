using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WrapPanel
{
    /// <summary>
    /// The WrapPanel positions child elements in sequential position from left to right or from top to bottom. If
    /// there is more elements than can fit in available space, then elements are moved to the next row if orientation
    /// is from left to right or moved to the next column if orientation is from top to bottom.
    /// </summary>
    /// <remarks>When arranging, the panel will only layout the elements that were found to fit when measuring.
    /// Extra elements put in the panel will not be part of the layout and it is the caller's responsibility to place
    /// the element somewhere if it should be shown. Use the <see cref="ShownChildren">ShownChildren</see> property
    /// to find out how many children were completely put in the layout.
    /// </remarks>
    ///
    public class WrapPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", 
            typeof(Orientation), typeof(WrapPanel), null);

        /// <summary>
        /// Indicate if children are places from top to bottom or from left to right.
        /// </summary>
        /// <remarks>Each subsequent child is positions relative to this orientation. If orientation is left to right
        /// then each subsequent child is positioned below the last one. Not all children needs to have the same size
        /// and in case of top to bottom orientation, we use the maximum width of all children in a column as the
        /// column width. Mutatis mutandis for left to right orientation.
        /// </remarks>
        public Orientation Orientation
        {
            get { return (Orientation) GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public WrapPanel()
        {
            Orientation = Orientation.Horizontal;
            ShowIncompleteChildren = false;
            Loaded += WrapPanel_Loaded;
        }

        /// <summary>
        /// This is a static, process-wide registry keyed by Name. A later panel with the same name
        /// replaces the earlier one, and entries are never removed, so registered panels stay
        /// referenced.
        /// </summary>
        static readonly Dictionary<string, WrapPanel> m_wrapPanelNames = new Dictionary<string, WrapPanel>();

        void WrapPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Panels without a name are not registered. Registration happens on Loaded, so lookups
            // before the panel loads return null.
            if (!String.IsNullOrEmpty(Name))
            {
                m_wrapPanelNames[Name] = this;
            }
        }

        /// <summary>
        /// A null name throws from the dictionary lookup. An unknown or not-yet-loaded name returns
        /// null.
        /// </summary>
        public static WrapPanel GetWrapPanel(string name)
        {
            if (!m_wrapPanelNames.ContainsKey(name))
                return null;
            return m_wrapPanelNames[name];
        }

        public static readonly DependencyProperty ShowIncompleteChildrenProperty = DependencyProperty.Register(
            "ShowIncompleteChildren", typeof (bool), typeof (WrapPanel), null);

        /// <summary>
        /// Set this to true if you want to show children that does not fit in the space provided. Some children will
        /// then be partially visible but they should be scrolled into view if the user wants them.
        /// </summary>
        public bool ShowIncompleteChildren
        {
            get { return (bool) GetValue(ShowIncompleteChildrenProperty); }
            set { SetValue(ShowIncompleteChildrenProperty, value); }
        }

        public static readonly DependencyProperty ShownChildrenProperty = DependencyProperty.Register("ShownChildren",
            typeof (int), typeof (WrapPanel), null);

        /// <summary>
        /// The number of elements that get a size and are arranged completely inside the available space.
        /// </summary>
        public int ShownChildren
        {
            get { return (int) GetValue(ShownChildrenProperty); }
            set { SetValue(ShownChildrenProperty, value); }
        } 

        /// <summary>
        /// Used to remember how many elements that fit in the available space so that we can arrange all children
        /// that fit in the same layout as the one we created in the MeasureOverride.
        /// </summary>
        int m_nbrChildrenInAvailableSpace = -1;

        protected override Size MeasureOverride(Size availableSize)
        {
            int nbrShownCompleteChildren = -1;
            // Measuring runs with no cap (int.MaxValue), so the number of children that fit is
            // worked out from scratch. It is stored in m_nbrChildrenInAvailableSpace for the next
            // arrange pass.
            Size size = CreateLayout(true, availableSize, Orientation, ShowIncompleteChildren, int.MaxValue,
                out nbrShownCompleteChildren, out m_nbrChildrenInAvailableSpace);
            // The arrange pass recomputes this count and overwrites it, so readers see the
            // arranged value once layout completes.
            ShownChildren = nbrShownCompleteChildren;
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int nbrShownCompleteChildren = -1;
            int nbrShownChildren = -1;
            // Arrange is capped at the child count that measuring placed, so it reproduces the
            // measured layout. Before any measure the field is still -1, and every child then gets
            // the empty rectangle.
            Size size = CreateLayout(false, finalSize, Orientation, ShowIncompleteChildren, m_nbrChildrenInAvailableSpace,
                out nbrShownCompleteChildren, out nbrShownChildren);
            // A layout that ran out of room returns early; the children it did not reach are hidden too.
            for (int i = nbrShownChildren; i < Children.Count; i++)
            {
                Children[i].Arrange(new Rect(0, 0, 0, 0));
            }
            ShownChildren = nbrShownCompleteChildren;
            return size;
        }

        /// <summary>
        /// The one function that is responsive for both measuring and arranging the child elements. The measuring
        /// and arranging is done in one function so that we make sure the layout being arranged corresponds to the one
        /// measured.
        /// </summary>
        /// <remarks>
        /// The reason that we need both measuring and arranging is that a child element (a panel) may be of infinite
        /// size. The measuring stage will then evaluate how many elements of this panel that will fit in the wrap panel.
        /// The available space for this panel will then be given in the arranging stage and we are now able to arrange
        /// the elements with a more adequate number of visible elements.
        /// </remarks>
        /// <param name="atMeasureStage">
        /// Indicate if the layout is being created for measuring or arranging purposes. In the measuring stage we
        /// assume everything fits and the wrap panel will express its desired size via the return value. When arranging
        /// the availableSize is the space we have been granted.
        /// </param>
        /// <param name="availableSize"></param>
        /// <param name="orientation">Indicate if child items should be wrapped vertically (like text paragraph) or
        /// horizontally in the row after the current row.
        /// </param>
        /// <param name="showIncompleteChildren">Indicate if we should show a child element that does not fit inside
        /// the availableSize - this will make it partially visible but implies that we have ahve to add a scroll
        /// feature to the wrap panel in order to be able to look at the parts that is outside the available size. If
        /// there is not enough space for at least one child, then the first child will be shown even is showIncompl...
        /// is false. If there is enough space for at least one child but not all, all children that fit will be shown
        /// even if ShowCompl... is false.
        /// </param>
        /// <param name="maxNbrChildrenToShow">The maximum number of children to show</param>
        /// <param name="nbrShownCompleteChildren">Number of children that will be visible without any part of the
        /// children not inside the available size (this is to highlight number of children that does not fit
        /// in showIncompleteChildren is true).
        /// </param>
        /// <param name="nbrShownChildren">Number of actually shown children.</param>
        /// <returns>the actual size that this panel is using either to meaure or arrange all of it's child elements.
        /// </returns>
        Size CreateLayout(bool atMeasureStage, Size availableSize, Orientation orientation, bool showIncompleteChildren,
            int maxNbrChildrenToShow, out int nbrShownCompleteChildren, out int nbrShownChildren)
        {
            // remember number of children that fit inside the available size
            nbrShownCompleteChildren = 0;
            nbrShownChildren = 0;

            // we need to position the children using these variables
            double x = 0, y = 0;

            // Since we handle both orientation's in the same method we need to remember x and y since we change them.
            double width = 0, height = 0;

            // the size used for the current column (or row if orientation is vertically instead of horizontally)
            double nextWidth = 0, nextHeight = 0;

            // Helper variable to indiate if all children fits. If they don't then MaxNbrChildren should be
            // set to the value of nbrShownChildrenInCompleteColumns.
            bool allFits = true;

            // used to hide children we don't want to show if we are arranging
            Rect hiddenRect = new Rect(0, 0, 0, 0);

            // The loop is a single pass in child order. Measuring may stop early, and then the
            // children after that point are neither measured nor counted. Arranging hides every
            // child past the measured cap.
            foreach (UIElement child in Children)
            {
                // don't need to traverse all elements, if we have a limit on the number of children to show
                if (nbrShownChildren >= maxNbrChildrenToShow)
                {
                    // While measuring, the cap is int.MaxValue, so this branch is effectively
                    // unreachable there.
                    if (atMeasureStage)
                    {
                        // if we don't know the number of shown children, we need to traverse all kids
                        continue;
                    }

                    if (atMeasureStage == false)
                    {
                        // Arranging into a zero-size rectangle at the origin keeps a child from
                        // rendering. Without this call, children beyond the cap would keep their
                        // previous position.
                        child.Arrange(hiddenRect);
                    }
                    continue;
                }

                if (atMeasureStage == true)
                {
                    // we can set available size to infinity and off course the child can size itself as it wants to
                    // so we make sure we don't scruw it up.
                    child.Measure(new Size(availableSize.Width, availableSize.Height));
                }

                // These are candidate far edges if the child is placed at the current (x, y). They
                // are recomputed below when the child wraps.
                double total_width = x + child.DesiredSize.Width;         // total width of this column
                double total_height = y + child.DesiredSize.Height;      // total width of this column

                // Horizontal fills left to right and wraps to a new row below. Vertical fills top
                // to bottom and wraps to a new column to the right.
                if (orientation == Orientation.Horizontal)
                {
                    // are we outside available space and you don't want to show incomplete children
                    if (total_height > availableSize.Height)
                    {
                        allFits = false;

                        // Do we wan't to see incomplete children - just break if not
                        if (!showIncompleteChildren)
                        {
                            // The early return reports the extent of every child placed so far,
                            // the current row's included. Those children count in nbrShownChildren.
                            return new Size(nextWidth, nextHeight);
                        }
                    }

                    // Move the child to the next column if the total width does not fit.
                    if (total_width > availableSize.Width)
                    {
                        // Adjust size width (only)
                        width = nextWidth;
                        // The previous row is closed here: its extent becomes the running maximum
                        // of all far edges placed so far.
                        height = nextHeight;

                        // we remember the number of children in previous complete column
                        if (allFits)
                        {
                            // The complete count only advances at a row boundary while nothing has
                            // overflowed. For example, rows of 3 and 2 children that both fit give
                            // 3 after the first wrap and 5 at the end.
                            nbrShownCompleteChildren = nbrShownChildren;
                        }

                        // The element will be the first element in the new column
                        x = 0;
                        // The new row starts below the tallest child of every earlier row. For
                        // example, with width 100 and children 60 wide and 30 tall, the second
                        // child would reach 120, so it wraps to x = 0, y = 30.
                        y = height;

                        // Update here since the element have been moved
                        total_width = x + child.DesiredSize.Width;         // total width of this column
                        total_height = y + child.DesiredSize.Height;      // total width of this column

                        // Now check new position for total widht of this column

                        // are we outside available space and you don't want to show incomplete children
                        if (total_height > availableSize.Height || total_width > availableSize.Width)
                        {
                            allFits = false;

                            // Do we wan't to see incomplete children
                            if (!showIncompleteChildren)
                            {
                                return new Size(width, height);
                            }
                        }

                        // Remember that this element is dangling outside this column. We could hide it but we will always
                        // leave at least one visible child so that you will be able to see that there is children incomplete
                        // children.

                        // This also means that even if I request that incomplete children should not be shown, then they
                        // will be shown if they are the first element in the panel.

                        // If the new position starts outside the available size, we run out of space and stop here.
                        if (y > availableSize.Height)
                        {
                            return new Size(width, height);
                        }
                    }
                }
                else
                {
                    // Same procedure that for columns but in other direction

                    if (total_width > availableSize.Width)
                    {
                        allFits = false;

                        // Do we wan't to see incomplete children - just break if not
                        if (!showIncompleteChildren)
                        {
                            // In vertical orientation, a child extending past the right edge means
                            // overflow. Without incomplete children, layout stops with the extent
                            // of every child placed so far, the current column's included.
                            return new Size(nextWidth, nextHeight);
                        }
                    }

                    // Move the child to the next row if the total width does not fit.
                    if (total_height > availableSize.Height)
                    {
                        // Adjust size width (only)
                        width = nextWidth;
                        height = nextHeight;

                        // we remember the number of children in previous complete row
                        if (allFits)
                        {
                            nbrShownCompleteChildren = nbrShownChildren;
                        }

                        // The element will be the first element in the new row
                        y = 0;
                        // The new column starts right of the widest far edge reached so far, which
                        // is the mirror of y = height for rows.
                        x = nextWidth;

                        // Update here since the element have been moved
                        total_width = x + child.DesiredSize.Width;         // total width of this column
                        total_height = y + child.DesiredSize.Height;      // total width of this column

                        // Now check new position for total widht of this column

                        // are we outside available space and you don't want to show incomplete children
                        if (total_height > availableSize.Height || total_width > availableSize.Width)
                        {
                            allFits = false;
                           
                            // Do we wan't to see incomplete children
                            if (!showIncompleteChildren)
                            {
                                return new Size(width, height);
                            }
                        }

                        // Remember that this element is dangling outside this row. We could hide it but we will always
                        // leave at least one visible child so that you will be able to see that there is children that exists.

                        // This also means that even if I request that incomplete children should not be shown, then they
                        // will be shown if they are the first element in the panel.

                        // If the new position starts outside the available size, we run out of space and stop here.
                        if (x > availableSize.Width)
                        {
                            return new Size(width, height);
                        }
                    }
                }

                // Only the arrange pass positions children. Measuring only accumulates sizes, so
                // both passes follow the same placement decisions.
                if (atMeasureStage == false)
                {
                    // position the element
                    child.Arrange(new Rect(x, y, child.DesiredSize.Width, child.DesiredSize.Height));
                }

                // This counts every placed child, including partly visible ones. That is why it
                // can exceed nbrShownCompleteChildren.
                ++nbrShownChildren;

                // remember the maximum width for each column
                if (nextWidth < total_width)
                {
                    nextWidth = total_width;
                }

                // remember the maximum height for each column
                if (nextHeight < total_height)
                {
                    nextHeight = total_height;
                }
 
                // Only the flow coordinate advances. The cross coordinate changes only when
                // wrapping.
                if (orientation == Orientation.Horizontal)
                {
                     // Remember width for next child - which could be moved to the next column and it should known which column
                    x = total_width;
               }
                else
                {
                    // Remember height for next child - which could be moved to the next row and it should known which row
                    y = total_height;
                }
            }

            // If nothing overflowed, every placed child is complete, including those in the last
            // row or column, which no wrap ever recorded.
            if (allFits)
            {
                nbrShownCompleteChildren = nbrShownChildren;
            }
           
            // A full pass returns the extent of everything placed. This can exceed availableSize
            // when incomplete children are shown.
            return new Size(nextWidth, nextHeight);
        }
    }
}

// Stand-in for Silverlight (System.Windows): only what this project's parts, its example and its
// tests call, in Silverlight's names and signatures, with plain behaviour. No Silverlight host runs.
using System.Collections.Generic;

namespace System.Windows
{
    /* Dependency properties */

    public class PropertyMetadata
    {
    }

    public class DependencyProperty
    {
        internal object m_defaultValue;

        /// <summary>
        /// typeMetadata is ignored and SetValue only stores, unlike Silverlight, which takes a
        /// default value and a changed callback from the metadata.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType,
            PropertyMetadata typeMetadata)
        {
            DependencyProperty property = new DependencyProperty();
            // As in Silverlight, a value never set reads as the property type's default.
            property.m_defaultValue = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
            return property;
        }
    }

    public abstract class DependencyObject
    {
        Dictionary<DependencyProperty, object> m_values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return m_values.TryGetValue(dp, out value) ? value : dp.m_defaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            m_values[dp] = value;
        }
    }

    /* Values */

    public struct Size
    {
        public Size(double width, double height) : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    // The stand-in's layout leaves margins out, so a Thickness holds nothing.
    public struct Thickness
    {
        public Thickness(double uniformLength)
        {
        }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    /* Elements and the host's layout, done plainly */

    public abstract class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public Size DesiredSize { get; private set; }

        /// <summary>
        /// Measure always reruns MeasureCore, unlike Silverlight, which skips a measure still valid
        /// for the same size.
        /// </summary>
        public void Measure(Size availableSize)
        {
            DesiredSize = MeasureCore(availableSize);
        }

        public void Arrange(Rect finalRect)
        {
            ArrangeCore(finalRect);
        }

        internal abstract Size MeasureCore(Size availableSize);
        internal abstract void ArrangeCore(Rect finalRect);
    }

    public abstract class FrameworkElement : UIElement
    {
        bool m_loaded = false;
        internal Rect m_layoutSlot;

        protected FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
        }

        public string Name { get; set; }
        public Thickness Margin { get; set; }
        public object DataContext { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public event RoutedEventHandler Loaded;
        public event EventHandler LayoutUpdated;

        // Loaded is raised at the first measure. A collapsed element takes no room; else Width and
        // Height where set and MeasureOverride's result where not, clipped to the space given.
        internal override Size MeasureCore(Size availableSize)
        {
            if (!m_loaded)
            {
                m_loaded = true;
                if (Loaded != null)
                {
                    Loaded(this, new RoutedEventArgs());
                }
            }
            if (Visibility == Visibility.Collapsed)
            {
                return new Size(0, 0);
            }
            Size size = MeasureOverride(availableSize);
            double width = double.IsNaN(Width) ? size.Width : Width;
            double height = double.IsNaN(Height) ? size.Height : Height;
            return new Size(Math.Min(width, availableSize.Width), Math.Min(height, availableSize.Height));
        }

        internal override void ArrangeCore(Rect finalRect)
        {
            m_layoutSlot = finalRect;
            ArrangeOverride(new Size(finalRect.Width, finalRect.Height));
            // LayoutUpdated is raised on each element right after its own arrange, unlike
            // Silverlight, which raises it on every element once the whole layout pass ends.
            if (LayoutUpdated != null)
            {
                LayoutUpdated(this, EventArgs.Empty);
            }
        }

        protected virtual Size MeasureOverride(Size availableSize)
        {
            return new Size(0, 0);
        }

        protected virtual Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        public virtual void OnApplyTemplate()
        {
        }
    }
}

// Stand-in for Silverlight (System.Windows.Controls and its Primitives): only what this project's
// parts, its example and its tests call, in Silverlight's names and signatures, with plain behaviour.
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    public enum Orientation
    {
        /// <summary>
        /// Vertical is 0 here, so an Orientation never set reads as Vertical, unlike Silverlight,
        /// where Horizontal is 0.
        /// </summary>
        Vertical = 0,
        Horizontal = 1
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
    }

    public abstract class Panel : FrameworkElement
    {
        UIElementCollection m_children = new UIElementCollection();

        public UIElementCollection Children
        {
            get { return m_children; }
        }
    }

    // Children stacked top to bottom, the one orientation the example uses.
    public class StackPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            double width = 0, height = 0;
            foreach (UIElement child in Children)
            {
                child.Measure(new Size(availableSize.Width, double.PositiveInfinity));
                width = Math.Max(width, child.DesiredSize.Width);
                height += child.DesiredSize.Height;
            }
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double y = 0;
            foreach (UIElement child in Children)
            {
                child.Arrange(new Rect(0, y, finalSize.Width, child.DesiredSize.Height));
                y += child.DesiredSize.Height;
            }
            return finalSize;
        }
    }

    public class Control : FrameworkElement
    {
        internal FrameworkElement m_templateRoot = null;

        public Control()
        {
            IsEnabled = true;
        }

        public bool IsEnabled { get; set; }
        protected object DefaultStyleKey { get; set; }

        // The first time, finds the Style for the DefaultStyleKey type in Themes/generic.xaml of that
        // type's assembly, creates its template's element, named by x:Name, and calls OnApplyTemplate.
        public bool ApplyTemplate()
        {
            Type key = DefaultStyleKey as Type;
            Stream xaml = (m_templateRoot != null || key == null) ? null
                : key.Assembly.GetManifestResourceStream("Themes/generic.xaml");
            if (xaml == null)
            {
                return false;
            }
            XElement dictionary = XElement.Load(xaml);
            foreach (XElement style in dictionary.Elements(dictionary.Name.Namespace + "Style"))
            {
                string[] target = ((string) style.Attribute("TargetType")).Split(':');
                if (target.Length == 2 && target[1] == key.Name && style.GetNamespaceOfPrefix(target[0])
                    .NamespaceName.Split(';')[0] == "clr-namespace:" + key.Namespace)
                {
                    // Only the template's first element is created, with its x:Name alone, unlike
                    // Silverlight, which builds the whole template tree.
                    XElement element = style.Descendants(dictionary.Name.Namespace + "ControlTemplate").Elements().First();
                    m_templateRoot = (FrameworkElement) Activator.CreateInstance(
                        typeof(Control).Assembly.GetType("System.Windows.Controls." + element.Name.LocalName));
                    m_templateRoot.Name = (string) element.Attribute((XNamespace) "http://schemas.microsoft.com/winfx/2006/xaml" + "Name");
                    OnApplyTemplate();
                    return true;
                }
            }
            return false;
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            // Only the template root is found, unlike Silverlight, which finds any named template
            // element.
            return (m_templateRoot != null && m_templateRoot.Name == childName) ? m_templateRoot : null;
        }

        // As in Silverlight's layout, a control's template is applied before it is measured.
        internal override Size MeasureCore(Size availableSize)
        {
            ApplyTemplate();
            return base.MeasureCore(availableSize);
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
    }

    public class HyperlinkButton : ContentControl
    {
    }

    public class ItemsControl : Control
    {
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Text is never measured: without Width and Height a TextBlock measures 0 by 0, unlike
        /// Silverlight.
        /// </summary>
        public string Text { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public static class LayoutInformation
    {
        // The rect the element was last arranged in.
        public static Rect GetLayoutSlot(FrameworkElement element)
        {
            return element.m_layoutSlot;
        }
    }
}

// Stand-in for Silverlight (System.Windows.Media and its Animation): only what this project's parts,
// its example and its tests call, in Silverlight's names and signatures, with plain behaviour.
using System.Windows.Controls;

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        // Only a control's one visual child, its template root at index 0, is known here.
        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((Control) reference).m_templateRoot;
        }
    }
}

namespace System.Windows.Media.Animation
{
    public sealed class Storyboard
    {
        public event EventHandler Completed;

        // No animation runs here, so Completed is raised at once.
        public void Begin()
        {
            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }
    }
}

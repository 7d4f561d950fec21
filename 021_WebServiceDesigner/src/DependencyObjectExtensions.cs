using System.Windows;
using System.Windows.Media;

namespace WebServiceDesigner
{
    /// <summary>
    /// Finds elements above and below an element in the visual tree.
    /// </summary>
    internal static class DependencyObjectExtensions
    {
        /// <summary>
        /// The nearest ancestor of type T, or null. Where an element has no visual parent, its
        /// logical parent is taken.
        /// </summary>
        public static T GetParent<T>(this DependencyObject element) where T : class
        {
            DependencyObject parent = GetParentObject(element);
            while (parent != null && !(parent is T))
            {
                parent = GetParentObject(parent);
            }

            return parent as T;
        }

        /// <summary>
        /// The first descendant of type T, searched depth first, or null.
        /// </summary>
        public static T GetChild<T>(this DependencyObject element) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                T result = child as T ?? child.GetChild<T>();
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        private static DependencyObject GetParentObject(DependencyObject element)
        {
            DependencyObject parent = element is Visual ? VisualTreeHelper.GetParent(element) : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}

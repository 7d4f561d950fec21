using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace BCSConnector.Helper
{
	/// <summary>
	/// Helper class for XAML trees.
	/// </summary>
	internal class TreeHelper
	{
		/// <summary>
		/// Get children directly controlled by parent.
		/// </summary>
		public static IEnumerable<DependencyObject> GetChildren(DependencyObject parent)
		{
			if (parent == null) yield break;

			// Try to get the logical children (content element, framework element)
			if (parent is ContentElement || parent is FrameworkElement)
			{
				foreach (object child in LogicalTreeHelper.GetChildren(parent))
				{
					DependencyObject dependencyChild = child as DependencyObject;
					if (dependencyChild != null)
						yield return dependencyChild;
				}
			}
			else // not a content element or framework element
			{
				// So access the visual children of the element.
				int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
				for (int i = 0; i < childrenCount; i++)
				{
					yield return VisualTreeHelper.GetChild(parent, i);
				}
			}
		}

		/// <summary>
		/// Get children.
		/// </summary>
		public static IEnumerable<T> GetChildren<T>(DependencyObject parent) where T : DependencyObject
		{
			if (parent != null)
			{
				IEnumerable<DependencyObject> children = GetChildren(parent);
				foreach (DependencyObject child in children)
				{
					if (child != null && child is T)
						yield return (T)child;

					// The search is depth first, and it also descends below matching children, so
					// nested matches are returned too.
					foreach(T grandChild in GetChildren<T>(child))
						yield return grandChild;
				}
			}
		}

		/// <summary>
		/// Finds the parent.
		/// </summary>
		/// <param name="element">The element.</param>
		public static T GetParent<T>(UIElement element) where T : UIElement
		{
			// Cycle to see if there is a current UIElement of given type.
			for (UIElement current = element; current != null; current = VisualTreeHelper.GetParent(current) as UIElement)
			{
				T result = current as T;
				if (result != null)
					return result;
			}

			// No UIElement of given type found.
			return null;
		}
	}
}

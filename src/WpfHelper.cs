namespace Jalbebex.Common.WPF
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Searches of the visual tree.
    /// </summary>
    public static class WpfHelper
    {
        /// <summary>
        /// Every visual descendant of the given type, depth first.
        /// </summary>
        public static IEnumerable<T> FindChildrenOfType<T>(DependencyObject parent) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                    yield return found;
                foreach (var descendant in FindChildrenOfType<T>(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// The first visual descendant of the given type, or null.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindChildrenOfType<T>(parent).FirstOrDefault();
        }
    }
}

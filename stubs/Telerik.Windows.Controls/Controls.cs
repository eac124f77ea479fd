// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): only the members this library calls; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class RadMenu : ItemsControl
    {
        public Orientation Orientation { get; set; }
    }

    public class RadMenuItem : HeaderedItemsControl
    {
        public bool IsCheckable { get; set; }

        public bool IsChecked { get; set; }

#pragma warning disable CS0067 // raised by a user's click, which the stand-in does not handle
        public event RoutedEventHandler Click;
#pragma warning restore CS0067
    }

    /// <summary>
    /// The theme attached to an element.
    /// </summary>
    public static class StyleManager
    {
        private static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme", typeof(object), typeof(StyleManager));

        public static object GetTheme(DependencyObject element)
        {
            return element.GetValue(ThemeProperty);
        }

        public static void SetTheme(DependencyObject element, object value)
        {
            element.SetValue(ThemeProperty, value);
        }
    }

    /// <summary>
    /// A set of colours a RadColorPicker offers.
    /// </summary>
    public class ColorPreset
    {
    }

    public class RadColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(RadColorPicker));

        public ColorPreset MainPalette { get; set; }
    }

    /// <summary>
    /// Color to SolidColorBrush and back.
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Color color ? new SolidColorBrush(color) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is SolidColorBrush brush ? brush.Color : DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Searches of the visual tree.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Every visual descendant of type T, depth first.
        /// </summary>
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T match)
                {
                    yield return match;
                }
                foreach (var descendant in child.ChildrenOfType<T>())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The nearest visual ancestor of type T, or null.
        /// </summary>
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var parent = VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T match)
                {
                    return match;
                }
            }
            return null;
        }
    }
}

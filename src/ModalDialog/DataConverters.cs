/*
 * Exposes the modal dialog views' converters as shared static instances, with the converter class
 * kept private so bindings reach it only through the property.
 */
namespace Jalbebex.Common.WPF.ModalDialog
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converters of the modal dialog views.
    /// </summary>
    public static class DataConverters
    {
        /// <summary>
        /// Visible for a count above 0, else Collapsed.
        /// </summary>
        public static IValueConverter PositiveCountToVisibility { get; } = new PositiveCountToVisibilityConverter();

        private class PositiveCountToVisibilityConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Only a boxed int counts: 3 gives Visible, while 0, -2, null or a long 3 give
                // Collapsed.
                return value is int count && count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Bindings that use this converter must be one-way.
                throw new NotSupportedException();
            }
        }
    }
}

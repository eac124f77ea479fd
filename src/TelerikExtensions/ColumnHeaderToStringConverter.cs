/*
 * Turns a grid column into the text to show for its header: the HeaderText attached value when it
 * is non-empty, else the column's own Header object. Any other input gives null.
 */
using System;
using System.Windows.Data;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class ColumnHeaderToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is GridViewColumn)
            {
                GridViewColumn column = value as GridViewColumn;
                string headerName = RadGridViewColumnHeaderBinding.GetHeaderText(column);
                if (!String.IsNullOrEmpty(headerName))
                    return headerName;
                // Header is returned as it is, not converted to a string.
                return column.Header;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

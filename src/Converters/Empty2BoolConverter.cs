namespace Jalbebex.Common.WPF.Converters
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// True for a value that holds something: not null, not an empty string, not an empty sequence.
    /// </summary>
    public class Empty2BoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string text)
                return text.Length > 0;
            if (value is IEnumerable sequence)
                return sequence.GetEnumerator().MoveNext();
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): only the members this library calls; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A text box that suggests items; setting SearchText raises SearchTextChanged and setting
    /// SelectedItem raises SelectionChanged.
    /// </summary>
    public class RadAutoCompleteBox : Control
    {
        private string _searchText;
        private object _selectedItem;

        public IEnumerable ItemsSource { get; set; }

        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (!Equals(value, _selectedItem))
                {
                    var removed = _selectedItem == null ? new object[0] : new[] { _selectedItem };
                    _selectedItem = value;
                    var added = value == null ? new object[0] : new[] { value };
                    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, removed, added));
                }
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (value != _searchText)
                {
                    _searchText = value;
                    SearchTextChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler SearchTextChanged;

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Searches for searchText.
        /// </summary>
        public void Populate(string searchText)
        {
            SearchText = searchText;
        }
    }

    public enum TextSearchMode
    {
        StartsWith,
        Contains
    }

    /// <summary>
    /// Finds the items a RadAutoCompleteBox suggests for a search text.
    /// </summary>
    public class FilteringBehavior
    {
        /// <summary>
        /// The items, other than the escaped (already selected) ones, whose textSearchPath value
        /// (or ToString when there is no path) starts with or contains searchText, ignoring case.
        /// </summary>
        public virtual IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
        {
            var text = searchText ?? string.Empty;
            var escaped = escapedItems?.ToList() ?? new List<object>();
            return items.Cast<object>()
                .Where(item => !escaped.Contains(item))
                .Where(item => textSearchMode == TextSearchMode.StartsWith
                    ? TextOf(item, textSearchPath).StartsWith(text, StringComparison.CurrentCultureIgnoreCase)
                    : TextOf(item, textSearchPath).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .ToList();
        }

        private static string TextOf(object item, string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                foreach (var name in path.Split('.'))
                {
                    item = item == null ? null : TypeDescriptor.GetProperties(item)[name]?.GetValue(item);
                }
            }
            return item?.ToString() ?? string.Empty;
        }
    }

    /// <summary>
    /// A calendar; a change of SelectedDates raises SelectionChanged.
    /// </summary>
    public class RadCalendar : Control
    {
        public RadCalendar()
        {
            SelectedDates.CollectionChanged += (s, e) => SelectionChanged?.Invoke(this,
                new SelectionChangedEventArgs(Selector.SelectionChangedEvent, e.OldItems ?? new object[0], e.NewItems ?? new object[0]));
        }

        public ObservableCollection<DateTime> SelectedDates { get; } = new ItemwiseCollection<DateTime>();

        public event SelectionChangedEventHandler SelectionChanged;
    }

    /// <summary>
    /// A date and time picker; a change of the selected value raises SelectionChanged. The
    /// stand-in keeps one value, which SelectedDateProperty and SelectedValue both reach.
    /// </summary>
    public class RadDateTimePicker : Control
    {
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(RadDateTimePicker), new PropertyMetadata(null, OnSelectedDateChanged));

        public DateTime? SelectedValue
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

#pragma warning disable CS0067 // raised when typed text is parsed; the stand-in has no text input
        public event EventHandler<ParseDateTimeEventArgs> ParseDateTimeValue;
#pragma warning restore CS0067

        private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (RadDateTimePicker)d;
            var removed = e.OldValue == null ? new object[0] : new[] { e.OldValue };
            var added = e.NewValue == null ? new object[0] : new[] { e.NewValue };
            picker.SelectionChanged?.Invoke(picker, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, removed, added));
        }
    }

    public class RadDatePicker : RadDateTimePicker
    {
    }

    public class ParseDateTimeEventArgs : EventArgs
    {
        public bool IsParsingSuccessful { get; set; }

        public DateTime? Result { get; set; }
    }

    /// <summary>
    /// A pager; a change of PageIndex raises PageIndexChanged.
    /// </summary>
    public class RadDataPager : Control
    {
        private int _pageIndex;

        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                if (value != _pageIndex)
                {
                    _pageIndex = value;
                    PageIndexChanged?.Invoke(this, new PageIndexChangedEventArgs(value));
                }
            }
        }

        public event EventHandler<PageIndexChangedEventArgs> PageIndexChanged;
    }

    public class PageIndexChangedEventArgs : EventArgs
    {
        public PageIndexChangedEventArgs(int newPageIndex)
        {
            NewPageIndex = newPageIndex;
        }

        public int NewPageIndex { get; }
    }
}

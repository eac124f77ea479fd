/*
 * Adds a row of filter controls under the column headers of a RadGridView, switched on through the
 * IsEnabled attached property. Enabling it creates an instance for the grid that waits for Loaded,
 * then finds the header row, at once or on a later layout pass. It fills each filterable header
 * cell's grid with a check box, date picker or text box bound two-way to the column's first field
 * filter, plus a menu for choosing the operator. Header cells loaded later, and the grid becoming
 * visible again, re-run the same per-cell setup, which rebinds a control it already added instead
 * of adding a second one. Operator names pass through Translate for display and through
 * TranslateBack on click, so the two must stay in step.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Windows;

using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;


using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Data;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Collections.Generic;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class GridViewFilterRow
    {
        /// <summary>
        /// Name given to each added filter control. InitializeCellFilter looks for it among the
        /// header cell grid's children to tell a cell that is already set up from a new one.
        /// </summary>
        public static readonly string FilterControlName = "GridViewFilterRow_ControlId";
        /// <summary>
        /// Only a change to true, on a RadGridView whose IsFilteringAllowed is true, creates and
        /// attaches a filter row. A change to false, or setting the property on any other element,
        /// does nothing here.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(GridViewFilterRow), new PropertyMetadata(new PropertyChangedCallback(OnIsEnabledPropertyChanged)));
        /// <summary>
        /// Set this on a column to choose the operator its filter starts with. The value must be a
        /// FilterOperator member name in exact case: SetFilterElementBinding calls Enum.Parse
        /// without ignoring case, which throws ArgumentException for any other text. When it is
        /// unset, each data type has its own default.
        /// </summary>
        public static readonly DependencyProperty DefaultFilterOperatorProperty = DependencyProperty.RegisterAttached("DefaultFilterOperator", typeof(string), typeof(GridViewFilterRow));

        /// <summary>
        /// OnIsEnabledPropertyChanged keeps no reference to the instance. The handlers it
        /// subscribes on the grid and on the header row hold it.
        /// </summary>
        private RadGridView radGridView;

        public GridViewFilterRow(RadGridView radGridView)
        {
            this.radGridView = radGridView;
        }

        public static void SetIsEnabled(DependencyObject dependencyObject, bool enabled)
        {
            dependencyObject.SetValue(IsEnabledProperty, enabled);
        }

        public static object GetIsEnabled(DependencyObject dependencyObject)
        {
            return dependencyObject.GetValue(IsEnabledProperty);
        }

        public static void SetDefaultFilterOperator(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(DefaultFilterOperatorProperty, value);
        }

        /// <summary>
        /// Returns null when unset, which is how SetFilterElementBinding picks the per-type default
        /// operator.
        /// </summary>
        public static object GetDefaultFilterOperator(DependencyObject dependencyObject)
        {
            return dependencyObject.GetValue(DefaultFilterOperatorProperty);
        }

        private static void OnIsEnabledPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            RadGridView gridView = dependencyObject as RadGridView;
            if (gridView != null && (bool)e.NewValue && gridView.IsFilteringAllowed)
            {
                GridViewFilterRow filterRow = new GridViewFilterRow(gridView);
                filterRow.Attach();
            }
        }

        /// <summary>
        /// Setup waits for Loaded, where the header row is looked up in the grid's visual tree. A
        /// null grid leaves the instance inert.
        /// </summary>
        private void Attach()
        {
            if (radGridView != null)
            {
                radGridView.Loaded += radGridView_Loaded;
            }
        }

        void radGridView_Loaded(object sender, RoutedEventArgs e)
        {
            var row = radGridView.ChildrenOfType<GridViewHeaderRow>().FirstOrDefault();
            // Each Loaded, such as on returning to a tab, subscribes once: a handler left from an
            // earlier one is removed first.
            if (row != null)
            {
                InitializeFilters(row);
                row.CellLoaded -= headerRow_CellLoaded;
                row.CellLoaded += headerRow_CellLoaded;
            }
            else
            {
                // No header row yet, so each layout pass is watched. radGridView_LayoutUpdated
                // removes itself after the first pass that finds the row.
                radGridView.LayoutUpdated -= radGridView_LayoutUpdated;
                radGridView.LayoutUpdated += radGridView_LayoutUpdated;
            }

            // Setup runs again whenever the grid becomes visible again. Unsubscribing first keeps
            // a single handler per instance across repeated Loaded events.
            radGridView.IsVisibleChanged -= radGridView_IsVisibleChanged;
            radGridView.IsVisibleChanged += radGridView_IsVisibleChanged;
        }
        private void radGridView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible counts. Cells that already hold a filter control are
            // rebound, not rebuilt.
            if (e.NewValue is bool && (bool)e.NewValue)
            {
                var row = radGridView.ChildrenOfType<GridViewHeaderRow>().FirstOrDefault();
                if (row != null)
                {
                    InitializeFilters(row);
                }
            }
        }

        void radGridView_LayoutUpdated(object sender, EventArgs e)
        {
            // LayoutUpdated fires after every layout pass, so the handler stays subscribed until
            // the header row exists. Setup then runs once through this path.
            var row = radGridView.ChildrenOfType<GridViewHeaderRow>().FirstOrDefault();
            if (row != null)
            {
                InitializeFilters(row);
                radGridView.LayoutUpdated -= radGridView_LayoutUpdated;
            }
        }

        /// <summary>
        /// Handles header cells loaded after the first setup. The work is queued on the dispatcher
        /// at Send priority and calls UpdateLayout first, so the cell's ContentPresenter and Grid
        /// can be found by InitializeCellFilter.
        /// </summary>
        void headerRow_CellLoaded(object sender, Telerik.Windows.Controls.GridView.CellEventArgs e)
        {
            if (e.Cell is GridViewHeaderCell)
            {
                radGridView.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {
                    e.Cell.UpdateLayout();
                    this.InitializeCellFilter((GridViewHeaderCell)e.Cell);
                }));
            }
        }
        /// <summary>
        /// Setting the height to 60 leaves room for the two rows each cell's grid gets: the header
        /// content above and the 24-high filter control below. Calling this again only rebinds
        /// cells that already have a control.
        /// </summary>
        public void InitializeFilters(GridViewHeaderRow row)
        {
            row.Height = 60;
            foreach (GridViewHeaderCell cell in row.Cells.OfType<GridViewHeaderCell>())
            {
                InitializeCellFilter(cell);
            }
        }
        /// <summary>
        /// Binds the control to Filter1.Value two-way and sets Filter1's operator from the column's
        /// DefaultFilterOperator, or from a per-type default. The defaults are IsEqualTo for dates,
        /// StartsWith ignoring case for strings, and IsGreaterThanOrEqualTo for numbers. Boolean
        /// columns keep their operator, and a column of any other type gets no binding. Text
        /// bindings push every keystroke to the filter.
        /// </summary>
        private void SetFilterElementBinding(GridViewDataColumn column, FrameworkElement filterControl, IFieldFilterDescriptor ffd)
        {
            if (column.DataType == typeof(bool))
            {
                // A null IsChecked from the three-state check box goes straight into Value, since
                // no converter is used.
                filterControl.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Value") { Source = ffd.Filter1, Mode = BindingMode.TwoWay });
            }
            else if (column.DataType == typeof(DateTime) || column.DataType == typeof(DateTime?))
            {
                var filterOperator = GetDefaultFilterOperator(column);
                if (filterOperator != null)
                {
                    ffd.Filter1.Operator = (FilterOperator)Enum.Parse(typeof(FilterOperator),(string)filterOperator);
                }
                else
                {
                    ffd.Filter1.Operator = FilterOperator.IsEqualTo;
                }
                // GridFilterConverter turns a cleared date into UnsetValue, so clearing the picker
                // drops the filter.
                filterControl.SetBinding(RadDateTimePicker.SelectedDateProperty, new Binding("Value") { Source = ffd.Filter1, Mode = BindingMode.TwoWay, Converter = new GridFilterConverter() });
            }
            else if (column.DataType == typeof(string))
            {
                var filterOperator = GetDefaultFilterOperator(column);
                if (filterOperator != null)
                {
                    ffd.Filter1.Operator = (FilterOperator)Enum.Parse(typeof(FilterOperator), (string)filterOperator);
                }
                else
                {
                    ffd.Filter1.Operator = FilterOperator.StartsWith;
                }
                // With StartsWith and case ignored, typing "ab" matches values beginning with
                // "AB", "Ab" or "ab".
                ffd.Filter1.IsCaseSensitive = false;
                filterControl.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = ffd.Filter1, Mode=BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new GridFilterConverter() });
            }
            else if (IsNumeric(column.DataType))
            {
                var filterOperator = GetDefaultFilterOperator(column);
                if (filterOperator != null)
                {
                    ffd.Filter1.Operator = (FilterOperator)Enum.Parse(typeof(FilterOperator), (string)filterOperator);
                }
                else
                {
                    ffd.Filter1.Operator = FilterOperator.IsGreaterThanOrEqualTo;
                }
                ffd.Filter1.IsCaseSensitive = false;
                // The typed text reaches Value as a string; GridFilterConverter only changes empty
                // text to UnsetValue.
                filterControl.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = ffd.Filter1, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new GridFilterConverter() });
            }
        }

        /// <summary>
        /// Builds, or for a cell already built rebinds, the filter control of one header cell. It
        /// works in the Grid that holds the cell's first ContentPresenter: two rows are added, the
        /// control goes into the last one, and for non-boolean columns an operator menu goes into
        /// the same row's last column. Cells whose column is not a filterable GridViewDataColumn
        /// only get their grid split into two rows.
        /// </summary>
        private void InitializeCellFilter(GridViewHeaderCell cell)
        {
            if (cell.Column is GridViewDataColumn && cell.Column.IsFilterable)
            {
                var ffd = cell.Column.ColumnFilterDescriptor.FieldFilter;
                FrameworkElement filterControl = null;
                var column = (GridViewDataColumn)cell.Column;
                // With no ContentPresenter, nothing is done; a later CellLoaded or visibility
                // change tries again.
                ContentPresenter cp = cell.ChildrenOfType<ContentPresenter>().FirstOrDefault();
                if (cp != null)
                {
                    var grid = cp.ParentOfType<Grid>();
                    var filterControlExists=false;
                    foreach (UIElement child in grid.Children)
                    {
                        if (child is FrameworkElement && (child as FrameworkElement).Name == GridViewFilterRow.FilterControlName )
                        {
                            filterControl = child as FrameworkElement;
                            filterControlExists = true;
                            break;
                        }
                    }
                    if (filterControlExists)
                    {
                        // Rebinding sets the default operator, so the one the user chose is put
                        // back.
                        var chosenOperator = ffd.Filter1.Operator;
                        SetFilterElementBinding(column, filterControl, ffd);
                        ffd.Filter1.Operator = chosenOperator;
                        return;
                    }
                    // The grid's own filtering drop-down is hidden, and the menu built below takes
                    // over choosing the operator.
                    foreach (var filteringDropDown in cell.ChildrenOfType<FilteringDropDown>().ToList())
                        filteringDropDown.Visibility = Visibility.Collapsed;

                    // In a grid that had no rows, these two become rows 0 and 1. The existing
                    // content stays in row 0, and the control goes into row 1, which is Count - 1.
                    grid.RowDefinitions.Add(new RowDefinition());
                    grid.RowDefinitions.Add(new RowDefinition());

                    FrameworkElement element = null;
                    if (column.DataType == typeof(bool))
                    {
                        // The three-state box can be unchecked, checked or indeterminate; the last
                        // gives Value null.
                        element = new CheckBox();
                        element.Name = FilterControlName;
                        element.Margin = new Thickness(3, 3, 3, 5);
                        element.VerticalAlignment = VerticalAlignment.Center;
                        element.HorizontalAlignment = HorizontalAlignment.Center;
                        ((CheckBox)element).IsThreeState = true;
                    }
                    else if (column.DataType == typeof(DateTime) || column.DataType == typeof(DateTime?))
                    {
                        element = new RadDatePicker();
                        element.Name = FilterControlName;
                        element.Height = 24;
                        element.Margin = new Thickness(2, 2, 2, 2);
                        ((RadDatePicker)element).Foreground = new SolidColorBrush(Colors.Black);
                        StyleManager.SetTheme(element, StyleManager.GetTheme(radGridView));
                    }
                    else if (column.DataType == typeof(string))
                    {
                        element = new TextBox();
                        element.SetValue(TextBlock.FontWeightProperty, FontWeights.Normal);
                        element.Name = FilterControlName;
                        element.Height = 24;
                        element.Margin = new Thickness(3, 3, 3, 5);
                    }
                    else if (IsNumeric(column.DataType))
                    {
                        var elem = new TextBox { Name = FilterControlName };
                        elem.SetValue(TextBlock.FontWeightProperty, FontWeights.Normal);
                        elem.Height = 24;
                        elem.Margin = new Thickness(3, 3, 3, 5);
                        // Only numeric columns get key filtering, and TextBoxKeyDown decides key
                        // by key.
                        elem.KeyDown += TextBoxKeyDown;
                        element = elem;
                    }

                    // The binding is set before the menu is built, so Filter1's operator is
                    // already set when the menu checks the matching item.
                    SetFilterElementBinding(column, element, ffd);

                    if (element != null)
                    {
                        Grid.SetRow(element, grid.RowDefinitions.Count - 1);
                        grid.Children.Add(element);
                        // Boolean columns get no operator menu, and their filter keeps whatever
                        // operator Filter1 already has.
                        if (column.DataType != typeof(bool))
                        {
                            var submenu = new RadMenu
                            {
                                Margin = new Thickness(0),
                                Padding = new Thickness(0),
                                Orientation = System.Windows.Controls.Orientation.Vertical,
                                Foreground = new SolidColorBrush(Colors.Black),
                                Background = new SolidColorBrush(Colors.Transparent),
                                BorderThickness = new Thickness(0)

                            };

                            StyleManager.SetTheme(submenu, StyleManager.GetTheme(radGridView));

                            var subitem = new RadMenuItem
                            {
                                Margin = new Thickness(0),
                                Padding = new Thickness(0),
                            };

                            submenu.Items.Add(subitem);
                            subitem.Header = new TextBlock
                            {

                                Text = "\uF0B0",
                                FontFamily = new FontFamily(new Uri("pack://application:,,,/Jalbebex.Common.WPF;component/Fonts/"), "./#FontAwesome"),
                                VerticalAlignment = VerticalAlignment.Center,
                                Height = 24,
                                Foreground = Brushes.Gray
                            };

                            // Enum members are the public static literal fields of FilterOperator,
                            // so this yields every operator name without listing them by hand.
                            IEnumerable<string> names = typeof(FilterOperator).GetFields()
                            .Where(fi => fi.IsLiteral)
                            .Select(fi => fi.Name);
                            // The first entry clears the filter. MenuItemClick recognises it by
                            // its display text.
                            var menuItem = new RadMenuItem();
                            subitem.Items.Add(menuItem);

                            menuItem.Header = Translate("NoFilter");
                            menuItem.IsCheckable = true;
                            menuItem.Click += MenuItemClick;

                            foreach (string s in names)
                            {

                                // For a string column, the outer test passes every name and the
                                // inner test keeps only Contains and StartsWith, so the menu
                                // offers no filter, Contains and StartsWith. For any other type,
                                // the outer test drops Contains, EndsWith, IsContainedIn and
                                // StartsWith, and the inner test keeps the rest.
                                if ((column.DataType == typeof(string))
                                    ||
                                    (s != "Contains" && s != "EndsWith" &&
                                    s != "IsContainedIn" && s != "StartsWith"))
                                {
                                    if (!(column.DataType == typeof(string) && s != "Contains" && s != "StartsWith"))
                                    {
                                        var subsubmenuItem = new RadMenuItem();
                                        subsubmenuItem.Header = Translate(s);
                                        subsubmenuItem.IsCheckable = true;
                                        // The item for the operator now in force starts checked,
                                        // for example StartsWith for a new string column with no
                                        // DefaultFilterOperator.
                                        subsubmenuItem.IsChecked = s == ffd.Filter1.Operator.ToString();
                                        subsubmenuItem.Click += MenuItemClick;
                                        subitem.Items.Add(subsubmenuItem);
                                    }
                                }
                            }

                            Grid.SetRow(submenu, grid.RowDefinitions.Count - 1);
                            Grid.SetColumn(submenu, grid.ColumnDefinitions.Count - 1);
                            grid.Children.Add(submenu);
                        }
                    }
                }
            }
            else
            {
                
                // Cells without a filter get two equal star rows when their grid has none. This
                // matches the two default star rows added to filter cells, so their content sits
                // in the upper half too.
                var grid = cell.ChildrenOfType<ContentPresenter>().FirstOrDefault().ParentOfType<Grid>();
                if (grid.RowDefinitions.Count == 0)
                {
                    grid.RowDefinitions.Add(new RowDefinition());
                    grid.RowDefinitions.Add(new RowDefinition());
                    grid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                    grid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                }
            }
        }

        private void TextBoxKeyDown(object s, KeyEventArgs args)
        {
            // Only the main-row and keypad digit keys, minus and Tab get through, and the decimal
            // separators in filters of fractional columns; other keys are swallowed.
            var dataType = GetNonNullableType(((GridViewDataColumn)((FrameworkElement)s).ParentOfType<GridViewHeaderCell>().Column).DataType);
            // The column type is found by walking up from the text box to its header cell, and
            // nullable types are unwrapped. So a double? column lets the period and comma keys
            // through, while an int column swallows them.
            var isFractional = dataType == typeof(decimal) || dataType == typeof(double) || dataType == typeof(float);
            // Key values D0 to D9 and NumPad0 to NumPad9 are consecutive, so each range takes two
            // comparisons.
            if (args.Key < Key.D0 || args.Key > Key.D9)
            {
                if (args.Key < Key.NumPad0 || args.Key > Key.NumPad9)
                {
                    // Comma and period are both let through for fractional types, whatever the
                    // culture's decimal separator is.
                    if (args.Key != Key.OemMinus && args.Key != Key.Subtract && args.Key != Key.Tab
                        && !(isFractional && (args.Key == Key.OemComma || args.Key == Key.OemPeriod || args.Key == Key.Decimal)))
                    {
                        args.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The clicked item sits in the operator submenu, whose parent is the RadMenu placed in the
        /// header cell; walking up from there reaches the column's field filter. The display text
        /// is turned back into an operator name, for example "&gt;=" gives IsGreaterThanOrEqualTo,
        /// which Enum.Parse reads ignoring case.
        /// </summary>
        private void MenuItemClick(object sender, RoutedEventArgs e)
        {
            RadMenuItem sm = (RadMenuItem)sender;
            var ffd = ((GridViewDataColumn)((RadMenu)((RadMenuItem)sm.Parent).Parent).ParentOfType<GridViewHeaderCell>().Column).ColumnFilterDescriptor.FieldFilter;
            string v = TranslateBack(sm.Header.ToString());
            if (v == "NoFilter")
            {
                // Choosing no filter unsets the value, which clears the filter, and leaves the last
                // operator in place.
                ffd.Filter1.Value = OperatorValueFilterDescriptorBase.UnsetValue;
            }
            else
            {
                ffd.Filter1.Operator = (FilterOperator)Enum.Parse(typeof(FilterOperator), v, true);
            }
            // Every other item in the submenu is unchecked, so at most the clicked one stays
            // checked.
            foreach (RadMenuItem subItem in ((RadMenuItem)sm.Parent).Items)
                if (subItem != sm)
                    subItem.IsChecked = false;
        }

        /// <summary>
        /// Unwraps nullable types, rejects enums even though their type code is an integer one, and
        /// counts Char as numeric. For example, int? gives Int32 and true, while DateTime, an enum
        /// and null give false.
        /// </summary>
        public static bool IsNumeric(Type type)
        {
            if (type == null)
            {
                return false;
            }

            type = GetNonNullableType(type);
            if (!type.IsEnum)
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Char:
                    case TypeCode.Decimal:
                    case TypeCode.Double:
                    case TypeCode.SByte:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    case TypeCode.Single:
                    case TypeCode.Byte:
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                    case TypeCode.UInt64:
                        return true;
                }
            }
            return false;
        }

        private static Type GetNonNullableType(Type type)
        {
            return IsNullableType(type) ? Nullable.GetUnderlyingType(type) : type;
        }
        private static bool IsNullableType(Type type)
        {
            return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Nullable<>));
        }
        /// <summary>
        /// Maps an operator name to the text shown in the menu. A name that is neither NoFilter nor
        /// a FilterOperator member makes Enum.Parse throw ArgumentException; the names the menu
        /// builder passes are all members.
        /// </summary>
        private static string Translate(string operation)
        {
            if (operation == "NoFilter")
            {
                return "Без фильтрации";
            }
            switch ((FilterOperator)Enum.Parse(typeof(FilterOperator), operation))
            {
                case FilterOperator.StartsWith:
                    return "Начинается с";
                case FilterOperator.EndsWith:
                    return "Заканчивается на";
                case FilterOperator.Contains:
                    return "Содержит";
                case FilterOperator.IsEqualTo:
                    return "Равно";
                case FilterOperator.IsContainedIn:
                    return "Содержится в";
                case FilterOperator.IsGreaterThan:
                    return ">";
                case FilterOperator.IsLessThan:
                    return "<";
                case FilterOperator.IsGreaterThanOrEqualTo:
                    return ">=";
                case FilterOperator.IsLessThanOrEqualTo:
                    return "<=";
                case FilterOperator.IsNotEqualTo:
                    return "Не равно";
                case FilterOperator.DoesNotContain:
                    return "Не содержит";
            }
            // Operators with no text here, such as IsNull, are shown by name.
            return operation;
        }

        /// <summary>
        /// The inverse of Translate, matched by exact text. Each text here must equal the one
        /// Translate gives: if they drift apart, the display text comes back unchanged and
        /// Enum.Parse in MenuItemClick throws on it.
        /// </summary>
        private string TranslateBack(string operation)
        {
            if (operation == "Без фильтрации")
            {
                return "NoFilter";
            }
            if (operation.Equals("Начинается с"))
            {
                return FilterOperator.StartsWith.ToString();
            }
            if (operation.Equals("Заканчивается на"))
            {
                return FilterOperator.EndsWith.ToString();
            }
            if (operation.Equals("Содержит"))
            {
                return FilterOperator.Contains.ToString();
            }
            if (operation.Equals("Не содержит"))
            {
                return FilterOperator.DoesNotContain.ToString();
            }
            if (operation.Equals("Содержится в"))
            {
                return FilterOperator.IsContainedIn.ToString();
            }
            if (operation.Equals("Равно"))
            {
                return FilterOperator.IsEqualTo.ToString();
            }
            if (operation.Equals(">"))
            {
                return FilterOperator.IsGreaterThan.ToString();
            }
            if (operation.Equals("<"))
            {
                return FilterOperator.IsLessThan.ToString();
            }
            if (operation.Equals(">="))
            {
                return FilterOperator.IsGreaterThanOrEqualTo.ToString();
            }
            if (operation.Equals("<="))
            {
                return FilterOperator.IsLessThanOrEqualTo.ToString();
            }
            if (operation.Equals("Не равно"))
            {
                return FilterOperator.IsNotEqualTo.ToString();
            }
            // A name shown as is, by Translate, is already the operator name.
            return operation;
        }
    }

    /// <summary>
    /// Passes values to the control unchanged. Going back, null and the empty string become
    /// UnsetValue, so clearing a text box or date picker drops the filter instead of filtering on
    /// an empty value.
    /// </summary>
    public class GridFilterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value is string && (string)value == string.Empty)
            {
                return OperatorValueFilterDescriptorBase.UnsetValue;
            }

            return value;
        }

    }

}

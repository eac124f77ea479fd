/*
 * Templated control, styled by the default style keyed to its own type, that holds settings for a
 * panel shown beside a grid. It exposes whether an export button is visible (default true), a
 * format string for the record count (a localized resource by default) and a bindable nullable
 * ItemsCount. The first two are plain properties without change notification, so bindings do not
 * see later changes to them.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

using Jalbebex.SimpleLocalizer;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class RadGridViewExtendPanel : Control
    {
        public bool IsExportButtonVisible
        {
            get { return _isExportButtonVisible; }
            set { _isExportButtonVisible = value; }
        }

        public string DataFormatString
        {
            get { return _dataFormatString; }
            set { _dataFormatString = value; }
        }

        public static readonly DependencyProperty ItemsCountProperty =
            DependencyProperty.Register("ItemsCount", typeof(int?), typeof(RadGridViewExtendPanel), new PropertyMetadata(null, ItemsCountChanged));

        public int? ItemsCount
        {
            get
            {
                return (int?)GetValue(ItemsCountProperty);
            }
            set
            {
                SetValue(ItemsCountProperty, value);
            }
        }

        /// <summary>
        /// The registered change callback is empty, so setting ItemsCount triggers nothing in this
        /// class.
        /// </summary>
        private static void ItemsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }


        static RadGridViewExtendPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadGridViewExtendPanel), new FrameworkPropertyMetadata(typeof(RadGridViewExtendPanel)));
        }

        private bool _isExportButtonVisible = true;

        private string _dataFormatString = "RecordsCount".Loc();
    }
}

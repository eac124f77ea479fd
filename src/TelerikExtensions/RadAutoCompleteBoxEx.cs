/*
 * Subclasses RadAutoCompleteBox so WPF looks up a default style keyed by this type, and adds a
 * plain settable flag without change notification.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions
{
    public class RadAutoCompleteBoxEx : RadAutoCompleteBox
    {
        static RadAutoCompleteBoxEx()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RadAutoCompleteBoxEx), new FrameworkPropertyMetadata(typeof(RadAutoCompleteBoxEx)));
        }

        public bool IsCreateOrNavigateButtonEnabled { get;set;}

    }
}

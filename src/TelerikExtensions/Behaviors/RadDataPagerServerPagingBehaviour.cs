/*
 * Turns RadDataPager page changes into data requests. Each new page index goes to StartDataRequest
 * on the pager's DataContext when it implements ICanPageDataViewModel, and is ignored otherwise.
 */
using System.Windows;
using System.Windows.Interactivity;
using Jalbebex.Common.Mvvm.ViewModels;
using Telerik.Windows.Controls;

namespace Jalbebex.Common.WPF.TelerikExtensions.Behaviors
{
    public class RadDataPagerServerPagingBehaviour : Behavior<RadDataPager>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PageIndexChanged += AssociatedObject_PageIndexChanged;
        }

        void AssociatedObject_PageIndexChanged(object sender, PageIndexChangedEventArgs e)
        {
            // DataContext is read on every change, so a replaced view model receives later
            // requests.
            var vm = AssociatedObject.DataContext as ICanPageDataViewModel;
            if (vm != null)
                vm.StartDataRequest(e.NewPageIndex);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PageIndexChanged -= AssociatedObject_PageIndexChanged;
        }
    }
}

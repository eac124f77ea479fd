/*
 * Notifications console view; its XAML content binds to the injected manager, and the sort hint
 * orders it among Prism region views.
 */
using System.Windows.Controls;
using Prism.Regions;
using Jalbebex.Common.Mvvm.Notifications;

namespace Jalbebex.Common.WPF.Notifications
{
    [ViewSortHint("100")]
    public partial class NotificationsConsoleView : UserControl
	{
        public NotificationsConsoleView(NotificationsManager manager)
        {
            InitializeComponent();

            DataContext = manager;
        }
    }
}

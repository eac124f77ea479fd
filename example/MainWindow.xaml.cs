/*
 * Builds the main window around one MainViewModel: the dialog, notification and tracking views
 * receive their view models in code, and a global hot key registry gets every key pressed in the
 * window through PreviewKeyDown.
 */
using System.Windows;
using System.Windows.Input;
using Jalbebex.Common.Infrastructure.Operations;
using Jalbebex.Common.WPF.HotKeys;
using Jalbebex.Common.WPF.ModalDialog;
using Jalbebex.Common.WPF.Notifications;
using Jalbebex.Common.WPF.Trackable;

namespace Jalbebex.Common.WPF.Example
{
    public partial class MainWindow : Window
    {
        private readonly HotKeyGlobalRegistry _hotKeys = new HotKeyGlobalRegistry();

        public MainWindow()
        {
            InitializeComponent();
            var viewModel = new MainViewModel();
            DataContext = viewModel;

            // The views take their view models in their constructors, so they are created here.
            DialogsHost.Content = new MultiModalDialogView(viewModel.Dialogs);
            NotificationsHost.Content = new NotificationsConsoleView(viewModel.Notifications);
            // The tracking view gets its own TaskManager, not shared with the main view model.
            TrackingHost.Content = new TrackingView(new TrackableViewModel(new TaskManager()));

            // Fires on Ctrl+N, since ActionHotKey always pairs its key with the Control modifier.
            _hotKeys.RegisterHotKey(new ActionHotKey(Key.N, () => viewModel.Notifications.AddNotification("Ctrl+N pressed")));
            PreviewKeyDown += (sender, e) => _hotKeys.ProcessHotKey(e.Key);
        }
    }
}

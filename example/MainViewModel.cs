/*
 * Backs the example main window: a two-root fruit tree and a single Name column for the tree and
 * grid, a dialog service and notifications list that MainWindow hands to their views, and commands
 * that ask a yes/no question or publish an anchor request. Confirm waits for the dialog service to
 * return the answer and then records it as a notification.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;
using Prism.Commands;
using Prism.Events;
using Jalbebex.Common.Mvvm;
using Jalbebex.Common.Mvvm.Dialogs;
using Jalbebex.Common.Mvvm.Notifications;
using Jalbebex.Common.Mvvm.ViewModels;
using Jalbebex.Common.Mvvm.ViewModels.Events;
using Jalbebex.Common.WPF.ModalDialog;

namespace Jalbebex.Common.WPF.Example
{
    public class MainViewModel : ViewModel, INavigationContext, IHasSelectedTab
    {
        private int _selectedTab;

        public MainViewModel()
        {
            var fruit = new Fruit("Fruit");
            Fruits.Add(fruit);
            Fruits.Add(new Fruit("Nut"));
            // Apple and Pear are not added to Fruits; the Fruit constructor attaches them to the
            // first root, so they appear only as its children.
            new Fruit("Apple", fruit);
            new Fruit("Pear", fruit);

            Columns.Add(new ColumnDefinition { UniqueName = "Name", Header = "Name", DataMemberBinding = new Binding("Name"), IsVisible = true, IsFilterable = true, IsResizable = true, IsSorteable = true });

            CmdConfirm = new DelegateCommand(Confirm);
            // Publishes on this instance's own aggregator, so the "details" anchor reaches only
            // subscribers to this view model's EventAggregator.
            CmdGoToDetails = new DelegateCommand(() => EventAggregator.GetEvent<AnchorNavigationEvent>().Publish("details"));
        }

        public ObservableCollection<object> Fruits { get; } = new ObservableCollection<object>();

        public ObservableCollection<object> SelectedFruits { get; } = new ObservableCollection<object>();

        public ObservableCollection<ColumnDefinition> Columns { get; } = new ObservableCollection<ColumnDefinition>();

        public MultiModalDialogService Dialogs { get; } = new MultiModalDialogService();

        public NotificationsManager Notifications { get; } = new NotificationsManager();

        public IEventAggregator EventAggregator { get; } = new EventAggregator();

        public string AnchorToNavigate { get; set; }

        public int SelectedTab
        {
            get { return _selectedTab; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set { _selectedTab = value; OnPropertyChanged(); }
        }

        public DelegateCommand CmdConfirm { get; }

        public DelegateCommand CmdGoToDetails { get; }

        public void Confirm()
        {
            // No close callback is passed, so the answer comes only from the return value, which
            // is true when OK was chosen.
            var confirmed = Dialogs.ShowDialog<bool>(new ConfirmDialogViewModel("Example", "Add a notification?", "OK", "Cancel", null));
            Notifications.AddNotification(confirmed ? "Confirmed" : "Cancelled");
        }
    }
}

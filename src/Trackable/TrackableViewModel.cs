/*
 * View model for inspecting tracked object instances, with its own TrackableManager as model.
 * Total counts TrackingsChanged events and is reset on each retrack. Items is rebuilt from the
 * model's trackings on every read. Retrack calls Track, waits 300 ms through the task manager,
 * then raises a change for Items so bindings re-read it. The GC command forces a full collection
 * before retracking.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using Jalbebex.Common.Infrastructure.Operations;
using Jalbebex.Common.Mvvm.ViewModels;
using Jalbebex.Common.Mvvm.ViewModels.Tracking;

namespace Jalbebex.Common.WPF.Trackable
{
    public sealed class TrackableViewModel : ViewModel<TrackableManager>
    {
        private readonly ITaskManager _taskManager;
        private DelegateCommand _cmdGc;
        private DelegateCommand _cmdRetrack;
        private ObservableCollection<TrackingInfo> _items;
        private int _total;

        public TrackableViewModel(ITaskManager taskManager)
        {
            _taskManager = taskManager;

            UpdateModel(new TrackableManager());

            // Counts change notifications since the last retrack.
            Model.TrackingsChanged += (sender, args) => Total++;
        }

        public int Total
        {
            get { return _total; }
            set { _total = value; OnPropertyChanged(); }
        }

        public ObservableCollection<TrackingInfo> Items
        {
            // Each read builds a new collection with one entry per tracked type; if the model or
            // its trackings are null, the previously built collection is returned.
            get
            {
                if (Model != null &&
                    Model.Trackings != null)
                {
                    _items = new ObservableCollection<TrackingInfo>(Model.Trackings.Select(t => new TrackingInfo()
                    {
                        Type = t.Key,
                        Count = t.Value.Count,
                        Instances = t.Value
                    }));
                }
                return _items;
            }
        }

        /// <summary>
        /// Commands are created on first access and then reused.
        /// </summary>
        public DelegateCommand CmdGc => _cmdGc ?? (_cmdGc = new DelegateCommand(CmdGcExecute));
        public DelegateCommand CmdRetrack => _cmdRetrack ?? (_cmdRetrack = new DelegateCommand(CmdRetrackExecute));

        private void CmdGcExecute()
        {
            // Blocking collection of every generation plus finalizer wait, so the retrack that
            // follows runs after unreachable objects are collected.
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            GC.WaitForPendingFinalizers();
            CmdRetrackExecute();
        }

        private void RefreshItems()
        {
            // Bindings re-read Items only because of this notification; the getter itself does the
            // rebuilding.
            _items = null;
            OnPropertyChanged("Items");
        }

        private void CmdRetrackExecute()
        {
            // Total restarts at zero, so it counts changes from this retrack onward.
            Total = 0;
            Model.Track();
            // The task only sleeps 300 ms; RefreshItems is handed to the task manager to run after
            // it.
            _taskManager.Execute(new Operation("Расчёт количества экземпляров объектов", Task.Run(() =>
            {
                Thread.Sleep(300);
            }), false), RefreshItems);
        }
    }

    /// <summary>
    /// One row per tracked type; Count is the size of Instances when Items was built.
    /// </summary>
    public class TrackingInfo : ViewModel
    {
        public Type Type { get; set; }
        public int Count { get; set; }
        public System.Collections.Generic.List<TrackableData> Instances { get; set; }
    }
}

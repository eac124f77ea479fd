using System.ComponentModel;
using System.Runtime.CompilerServices;
using Jalbebex.Common.Mvvm.ViewModels.Tracking;

namespace Jalbebex.Common.Mvvm.ViewModels
{
    /// <summary>
    /// Base of all view models: raises property changes and registers every instance with the
    /// tracking registry, so the tracking view can list the live ones.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        public ViewModel()
        {
            TrackableManager.Register(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// View model over a model object.
    /// </summary>
    public class ViewModel<TModel> : ViewModel
    {
        public TModel Model { get; private set; }

        protected void UpdateModel(TModel model)
        {
            Model = model;
            OnPropertyChanged(nameof(Model));
        }
    }
}

/*
 * Tracking view: its XAML content binds to the injected TrackableViewModel, ordered by sort hint
 * in a Prism region.
 */
using System.Windows.Controls;
using Prism.Regions;

namespace Jalbebex.Common.WPF.Trackable
{
    [ViewSortHint("200")]
    public partial class TrackingView : UserControl
    {
        public TrackingView(TrackableViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}

using Prism.Events;

namespace Jalbebex.Common.Mvvm.ViewModels
{
    /// <summary>
    /// Where anchor navigation requests are published, and the anchor still waiting to be shown.
    /// </summary>
    public interface INavigationContext
    {
        IEventAggregator EventAggregator { get; }

        string AnchorToNavigate { get; set; }
    }
}

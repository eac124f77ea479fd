using Prism.Events;

namespace Jalbebex.Common.Mvvm.ViewModels.Events
{
    /// <summary>
    /// Asks the view to show the element that carries the anchor named by the payload.
    /// </summary>
    public class AnchorNavigationEvent : PubSubEvent<string>
    {
    }
}

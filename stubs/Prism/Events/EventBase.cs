// Stand-in for Prism (Prism.Events): only what this library and its programs call; see README.md.
namespace Prism.Events
{
    /// <summary>
    /// The base of the events that an <see cref="IEventAggregator"/> hands out.
    /// </summary>
    public abstract class EventBase
    {
    }
}

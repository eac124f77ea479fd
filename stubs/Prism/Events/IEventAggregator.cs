// Stand-in for Prism (Prism.Events): only what this library and its programs call; see README.md.
namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }
}

// Stand-in for Prism (Prism.Events): only what this library and its programs call; see README.md.
namespace Prism.Events
{
    /// <summary>
    /// Where a subscriber's action runs when the event is published.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>On the publishing thread.</summary>
        PublisherThread,

        /// <summary>Posted to the SynchronizationContext current at subscribe time; on the publishing thread when there was none.</summary>
        UIThread
    }
}

using System;

namespace Jalbebex.Common.Mvvm.ViewModels.Tracking
{
    /// <summary>
    /// One tracked instance, held weakly so tracking never keeps it alive.
    /// </summary>
    public class TrackableData
    {
        private readonly WeakReference _reference;

        public TrackableData(object instance)
        {
            _reference = new WeakReference(instance);
        }

        /// <summary>
        /// The instance, or null once it has been collected.
        /// </summary>
        public object Instance => _reference.Target;
    }
}

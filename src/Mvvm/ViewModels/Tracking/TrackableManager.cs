using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalbebex.Common.Mvvm.ViewModels.Tracking
{
    /// <summary>
    /// Process-wide registry of tracked instances; Track recounts the live ones per type.
    /// </summary>
    public class TrackableManager
    {
        private static readonly List<TrackableData> Registered = new List<TrackableData>();

        public Dictionary<Type, List<TrackableData>> Trackings { get; private set; }

        /// <summary>
        /// Raised once for each live instance counted by Track.
        /// </summary>
        public event EventHandler TrackingsChanged;

        public static void Register(object instance)
        {
            lock (Registered)
            {
                Registered.Add(new TrackableData(instance));
            }
        }

        /// <summary>
        /// Drops the entries whose instance was collected and groups the others by runtime type.
        /// </summary>
        public void Track()
        {
            var live = new List<Tuple<TrackableData, object>>();
            lock (Registered)
            {
                foreach (var data in Registered)
                {
                    var instance = data.Instance;
                    if (instance != null)
                        live.Add(Tuple.Create(data, instance));
                }
                Registered.Clear();
                Registered.AddRange(live.Select(l => l.Item1));
            }

            Trackings = live.GroupBy(l => l.Item2.GetType())
                .ToDictionary(g => g.Key, g => g.Select(l => l.Item1).ToList());

            foreach (var unused in live)
            {
                TrackingsChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

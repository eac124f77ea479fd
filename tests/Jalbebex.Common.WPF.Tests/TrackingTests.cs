/*
 * Tests view-model tracking. CmdRetrack on TrackableViewModel counts live ViewModel instances per
 * type and raises a change of Total. TrackableManager.Track leaves out instances the garbage
 * collector has reclaimed. Neither test registers anything, so constructing a ViewModel is all
 * these tests do to make it tracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Jalbebex.Common.Infrastructure.Operations;
using Jalbebex.Common.Mvvm.ViewModels;
using Jalbebex.Common.Mvvm.ViewModels.Tracking;
using Jalbebex.Common.WPF.Trackable;
using Xunit;

namespace Jalbebex.Common.WPF.Tests
{
    public class TrackingTests
    {
        /// <summary>
        /// Each test uses its own type, since counts are kept per type.
        /// </summary>
        private class CountedViewModel : ViewModel
        {
        }

        private class CollectedViewModel : ViewModel
        {
        }

        [Fact]
        public void RetrackListsLiveViewModelsByTypeAndRaisesTotal()
        {
            var viewModels = new[] { new CountedViewModel(), new CountedViewModel(), new CountedViewModel() };
            var tracking = new TrackableViewModel(new TaskManager());
            var changed = new List<string>();
            tracking.PropertyChanged += (sender, args) => changed.Add(args.PropertyName);

            tracking.CmdRetrack.Execute(null);

            Assert.Equal(3, tracking.Items.Single(i => i.Type == typeof(CountedViewModel)).Count);
            // Only a lower bound, as live view models from other tests may be counted too.
            Assert.True(tracking.Total >= 3);
            Assert.Contains("Total", changed);
            // Keeps the three instances reachable until after the count.
            GC.KeepAlive(viewModels);
        }

        /// <summary>
        /// NoInlining keeps the instance out of this test's frame, so no local holds it and the
        /// collections below can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateGarbage()
        {
            new CollectedViewModel();
        }

        [Fact]
        public void TrackDropsCollectedInstances()
        {
            var kept = new CollectedViewModel();
            CreateGarbage();
            // Finalizers run between the two collections, so objects they release are reclaimed as
            // well.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            var manager = new TrackableManager();
            manager.Track();

            Assert.Single(manager.Trackings[typeof(CollectedViewModel)]);
            Assert.Same(kept, manager.Trackings[typeof(CollectedViewModel)][0].Instance);
        }
    }
}

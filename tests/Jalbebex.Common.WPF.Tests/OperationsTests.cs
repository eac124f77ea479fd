/*
 * Tests two things. AutoCompleteBoxItemsViewModel runs a search function through a TaskManager and
 * publishes the result as Items and a Populated event. TaskManager.Execute hands an Operation's
 * result to a callback, and makes no call when the task faults. The asynchronous tests block on a
 * ManualResetEventSlim for at most the ten-second Timeout rather than sleeping.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalbebex.Common.Infrastructure.Operations;
using Jalbebex.Common.WPF.Behaviours;
using Xunit;

namespace Jalbebex.Common.WPF.Tests
{
    public class OperationsTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Builds two results from the query on a thread-pool task, so "ab" gives "ab1" and "ab2".
        /// </summary>
        private static Operation<IEnumerable> Search(string query)
        {
            return new Operation<IEnumerable>("search", Task.Run(() => (IEnumerable)new[] { query + "1", query + "2" }), false);
        }

        [Fact]
        public void BeginPopulatingRaisesPopulatedAndSetsItems()
        {
            var viewModel = new AutoCompleteBoxItemsViewModel(new TaskManager(), Search);
            IEnumerable populated = null;
            var itemsSet = new ManualResetEventSlim();
            viewModel.Populated += (sender, args) => populated = args.Result;
            // The wait ends on the first PropertyChanged, so the assertions rely on Populated
            // having been raised and Items set by then.
            viewModel.PropertyChanged += (sender, args) => itemsSet.Set();

            viewModel.BeginPopulating("ab");

            Assert.True(itemsSet.Wait(Timeout));
            Assert.Equal(new[] { "ab1", "ab2" }, populated.Cast<string>());
            Assert.Equal(new object[] { "ab1", "ab2" }, viewModel.Items.Cast<object>());
        }

        [Fact]
        public void EmptyQueryStartsNothing()
        {
            // The search function throws if it is ever called, so the test only passes if an empty
            // query never reaches it; Items staying null shows nothing was published.
            var viewModel = new AutoCompleteBoxItemsViewModel(new TaskManager(), query => throw new InvalidOperationException());

            viewModel.BeginPopulating("");

            Assert.Null(viewModel.Items);
        }

        [Fact]
        public void PrePopulateBuilderReshapesTheResult()
        {
            // The builder reshapes the search result before it becomes Items: "ab1" and "ab2"
            // become "AB1" and "AB2".
            var viewModel = new AutoCompleteBoxItemsViewModel(new TaskManager(), Search,
                prePopulateBuilder: result => result.Cast<string>().Select(s => s.ToUpper()).ToList());
            var itemsSet = new ManualResetEventSlim();
            viewModel.PropertyChanged += (sender, args) => itemsSet.Set();

            viewModel.BeginPopulating("ab");

            Assert.True(itemsSet.Wait(Timeout));
            Assert.Equal(new object[] { "AB1", "AB2" }, viewModel.Items.Cast<object>());
        }

        [Fact]
        public void TaskManagerDeliversTheResult()
        {
            var delivered = 0;
            var done = new ManualResetEventSlim();

            new TaskManager().Execute(new Operation<int>("answer", Task.Run(() => 42), false), result => { delivered = result; done.Set(); });

            Assert.True(done.Wait(Timeout));
            Assert.Equal(42, delivered);
        }

        [Fact]
        public async Task FaultedTaskDoesNotCallBack()
        {
            // The explicit Func<int> makes Task.Run return a Task<int>, which faults with
            // InvalidOperationException.
            var failing = Task.Run(new Func<int>(() => throw new InvalidOperationException()));
            var called = false;

            new TaskManager().Execute(new Operation<int>("failing", failing, false), result => called = true);

            // Awaiting confirms the fault; the 200 ms delay gives any callback TaskManager might
            // schedule time to run before called is checked.
            await Assert.ThrowsAsync<InvalidOperationException>(() => failing);
            await Task.Delay(200);
            Assert.False(called);
        }
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;

namespace Jalbebex.Common.Infrastructure.Operations
{
    /// <summary>
    /// Calls back when an operation's task has completed: on the SynchronizationContext current
    /// at the call when there is one, else on the completing thread. A faulted or cancelled task
    /// is logged and does not call back.
    /// </summary>
    public class TaskManager : ITaskManager
    {
        private static readonly ILog Log = LogManager.GetLogger<TaskManager>();

        public void Execute(Operation operation, Action onCompleted)
        {
            WhenCompleted(operation, onCompleted);
        }

        public void Execute<T>(Operation<T> operation, Action<T> onCompleted)
        {
            WhenCompleted(operation, () => onCompleted(operation.Task.Result));
        }

        private static void WhenCompleted(Operation operation, Action onCompleted)
        {
            var context = SynchronizationContext.Current;
            operation.Task.ContinueWith(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Log.Error("Операция \"" + operation.Name + "\" не выполнена", task.Exception);
                    return;
                }

                if (context != null)
                    context.Post(state => onCompleted(), null);
                else
                    onCompleted();
            }, TaskScheduler.Default);
        }
    }
}

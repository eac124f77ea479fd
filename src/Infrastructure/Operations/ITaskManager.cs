using System;

namespace Jalbebex.Common.Infrastructure.Operations
{
    /// <summary>
    /// Waits for operations and hands their outcome back to the caller.
    /// </summary>
    public interface ITaskManager
    {
        void Execute(Operation operation, Action onCompleted);

        void Execute<T>(Operation<T> operation, Action<T> onCompleted);
    }
}

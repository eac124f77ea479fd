using System.Threading.Tasks;

namespace Jalbebex.Common.Infrastructure.Operations
{
    /// <summary>
    /// A named piece of background work that an ITaskManager runs to completion.
    /// </summary>
    public class Operation
    {
        /// <param name="name">What the operation does, for the log.</param>
        /// <param name="task">The work.</param>
        /// <param name="isBlocking">Whether the program should block input while it runs.</param>
        public Operation(string name, Task task, bool isBlocking)
        {
            Name = name;
            Task = task;
            IsBlocking = isBlocking;
        }

        public string Name { get; }

        public Task Task { get; }

        public bool IsBlocking { get; }
    }

    /// <summary>
    /// An operation with a result.
    /// </summary>
    public class Operation<T> : Operation
    {
        public Operation(string name, Task<T> task, bool isBlocking) : base(name, task, isBlocking)
        {
        }

        public new Task<T> Task => (Task<T>)base.Task;
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;

namespace SELMELIO.Threading
{
    /// <summary>
    /// Tasks on the thread pool, in the forms the parts call (Task.Run and Task.Delay).
    /// </summary>
    public static class TaskEx
    {
        public static Task Run(Action action)
        {
            return Task.Run(action);
        }

        public static Task Run(Action action, CancellationToken cancellationToken)
        {
            return Task.Run(action, cancellationToken);
        }

        public static Task<T> Run<T>(Func<T> function)
        {
            return Task.Run(function);
        }

        public static Task<T> Run<T>(Func<T> function, CancellationToken cancellationToken)
        {
            return Task.Run(function, cancellationToken);
        }

        public static Task Run(Func<Task> function)
        {
            return Task.Run(function);
        }

        public static Task<T> Run<T>(Func<Task<T>> function)
        {
            return Task.Run(function);
        }

        public static Task<T> Run<T>(Func<Task<T>> function, CancellationToken cancellationToken)
        {
            return Task.Run(function, cancellationToken);
        }

        public static Task Delay(int millisecondsDelay)
        {
            return Task.Delay(millisecondsDelay);
        }

        public static Task Delay(int millisecondsDelay, CancellationToken cancellationToken)
        {
            return Task.Delay(millisecondsDelay, cancellationToken);
        }

        public static Task Delay(TimeSpan delay)
        {
            return Task.Delay(delay);
        }

        public static Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            return Task.Delay(delay, cancellationToken);
        }
    }
}

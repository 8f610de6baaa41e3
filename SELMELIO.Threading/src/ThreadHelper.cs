using System;
using System.Threading.Tasks.Dataflow;

namespace SELMELIO.Threading
{
    /// <summary>
    /// Queues that hand work to background threads.
    /// </summary>
    public static class ThreadHelper
    {
        /// <summary>
        /// Queues of the Task Parallel Library's Dataflow blocks.
        /// </summary>
        public static class TPL
        {
            /// <summary>
            /// A queue whose items the action takes one at a time, in order, on a pool thread.
            /// </summary>
            public static ActionBlock<T> CreateActionBlock<T>(Action<T> action)
            {
                return new ActionBlock<T>(action, new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = 1 });
            }
        }

        /// <summary>
        /// Puts the item at the end of the queue.
        /// </summary>
        public static bool QUEUE_POST<T>(this ITargetBlock<T> queue, T item)
        {
            return queue.Post(item);
        }
    }
}

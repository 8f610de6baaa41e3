using System;
using System.Threading.Tasks;

namespace SELMELIO.Threading
{
    /// <summary>
    /// 任务: runs work on the thread pool.
    /// </summary>
    public static class TaskEx
    {
        public static Task Run(Action action)
        {
            return Task.Run(action);
        }
    }
}

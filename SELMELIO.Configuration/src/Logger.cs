using System;

namespace SELMELIO.Configuration
{
    /// <summary>
    /// 日志 - 工具类
    /// </summary>
    internal class Logger
    {
        /// <summary>
        /// Info serialises its writes through this lock; Error and Debug do not take it.
        /// </summary>
        private static object lockLog = new object();
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="message"></param>
        public static void Info(object message)
        {
            lock (lockLog)
            {
                Console.WriteLine(message);
            }
        }
        /// <summary>
        /// 异常情况
        /// </summary>
        /// <param name="ex"></param>
        public static void Error(object ex)
        {
            // Writes without the lock, so its output can interleave with Info.
            Console.WriteLine(ex);

        }
        /// <summary>
        /// 调试
        /// </summary>
        /// <param name="message"></param>
        public static void Debug(object message)
        {
        }

    }
}

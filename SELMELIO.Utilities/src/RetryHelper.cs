/*
 * Runs a delegate repeatedly until it succeeds or a cap on attempts is reached, pausing 500 ms and
 * forcing a garbage collection between attempts. The void overload logs the last exception and
 * returns quietly, while the generic overload logs it and rethrows it to the caller.
 */
using SELMELIO.Logs;
using System;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 重试助手类(调用方法失败后自动重试)
    /// </summary>
    public class RetryHelper
    {
        #region On(每次反射调用方法失败后重试)

        /// <summary>
        /// 多次执行  每次失败后间隔500ms重试
        /// </summary>
        /// <param name="func"></param>
        /// <param name="maxRetryCount"></param>
        public static void On(Action func, int maxRetryCount = 2)
        {
            // maxRetryCount caps total attempts, not extra retries: with the default 2, func runs
            // at most twice, and 0 or 1 give a single attempt.
            var currentRetry = 0;

            for (; ; )
            {
                try
                {
                    func();

                    break; //执行成功 跳出循环
                }
                catch (Exception ex)
                {
                    //当前重试次数
                    currentRetry++;

                    //重试次数大于等于最大重试次数  则记录日志 并跳出循环
                    if (currentRetry >= maxRetryCount)
                    {
                        // Only the final exception is logged; earlier failures are discarded.
                        LogHelper.Instance.Error("反射方法重试失败异常" + ex);
                        break;
                    }

                    // The event is never signalled, so this simply blocks the thread for 500 ms.
                    new System.Threading.ManualResetEvent(false).WaitOne(500);
                    GC.Collect();

                }
            }
        }

        /// <summary>
        /// Example with maxRetryCount 3: failures set currentRetry to 1 and 2 with a pause after
        /// each, and a third success returns its value.
        /// </summary>
        public static T On<T>(Func<T> func, int maxRetryCount = 2)
        {
            var currentRetry = 0;

            for (; ; )
            {
                try
                {
                    return func(); //执行成功 返回结果
                }
                catch (Exception ex)
                {
                    //当前重试次数
                    currentRetry++;

                    //重试次数大于等于最大重试次数  则记录日志 并抛异常
                    if (currentRetry >= maxRetryCount)
                    {
                        LogHelper.Instance.Error("反射方法重试失败异常" + ex);
                        // A bare throw keeps the original exception and its stack trace.
                        throw;
                    }

                    new System.Threading.ManualResetEvent(false).WaitOne(500);
                    GC.Collect();
                }
            }
        }
        #endregion
    }
}

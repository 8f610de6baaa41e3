using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELMELIO.Logs;

namespace SELMELIO.DataAnalytics
{
    /// <summary>
    /// Times one operation from construction to Dispose and writes the time it took to the log.
    /// </summary>
    public sealed class OperationRecordTimeConsume : IDisposable
    {
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();
        private readonly string operationName;
        private readonly bool logOnDispose;

        /// <param name="operationName">what is timed</param>
        /// <param name="logOnDispose">write the time taken when disposed</param>
        /// <param name="logStart">write a line when the operation starts</param>
        public OperationRecordTimeConsume(string operationName, bool logOnDispose, bool logStart)
        {
            this.operationName = operationName;
            this.logOnDispose = logOnDispose;
            if (logStart)
                LogHelper.Instance.Info($"{operationName} 开始");
        }

        /// <summary>
        /// Ids of the records the operation works on; written with the time.
        /// </summary>
        public List<string> BaseIDList { get; set; }

        public TimeSpan Elapsed => stopwatch.Elapsed;

        public void Dispose()
        {
            if (!stopwatch.IsRunning)
                return;
            stopwatch.Stop();
            if (logOnDispose)
                LogHelper.Instance.Info($"{operationName} 耗时 {stopwatch.ElapsedMilliseconds} ms" +
                    (BaseIDList == null ? "" : " [" + string.Join(",", BaseIDList) + "]"));
        }
    }
}

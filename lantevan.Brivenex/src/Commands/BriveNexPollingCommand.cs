/*
 * Polls for the outcome of presentation processing on a background task: it repeatedly calls
 * BrivenexService.PptxProcess every 12 seconds and returns the first response flagged IsOk or
 * IsError. The cancellation token goes to both the task run and each delay.
 */
using SELMELIO.Threading;
using lantevan.Brivenex.Responses;
using System;
using System.Threading.Tasks;

namespace lantevan.Brivenex.Commands
{
    /// <summary>
    /// 课堂推课结果查询命令
    /// </summary>
    public class BriveNexPollingCommand
    {
        private static readonly TimeSpan _waitTimespan = TimeSpan.FromSeconds(12);
        /// <summary>
        /// 开始轮询
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static async Task<PptResponse> Start(System.Threading.CancellationToken cancellationToken)
        {
            return await TaskEx.Run(async () =>
            {
                while (true)
                {
                    // Waits before each call, so the first poll happens only after a full
                    // interval.
                    await TaskEx.Delay(_waitTimespan, cancellationToken);

                    var res = BrivenexService.PptxProcess();
                    if (res.IsOk || res.IsError)
                    {
                        return res;
                    }
                }
            }, cancellationToken);
        }
    }
}

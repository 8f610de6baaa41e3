/*
 * On a background task, walks the shared job list by index and sets every job found in the
 * Transfering state to Pause. The isPause setter starts it when a pause is requested, and it
 * returns at once without waiting for the walk to end.
 */
using System;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using System.Threading.Tasks;
using SELMELIO.Utilities;
namespace SELMELIO.SelvaRa.Transfer
{
    public partial class TransFileList
    {
        //-----------------------------------------------------------------------------
        internal void threadBlockingFunc()
        {
            /// 遍历查询任务列表。
            Task.Factory.StartNew(() =>
            {
                    var transFiles = mLstTransFiles;
                    // The count is read once, so jobs added after this point are not visited by
                    // this walk.
                    int count = mLstTransFiles.Count;
                    Action<int, ParallelLoopState> body = delegate (int nIndex, ParallelLoopState loopState)
                    {
                        var transFile = transFiles.GetTransFileByIndex(nIndex);
                        // A null result for an index is skipped.
                        if (transFile!=null)
                        {
                            
                            if (transFile.TransState == TransferState.Transfering)
                            {
                                    
                                /// 执行线程阻塞。
                                transFile.TransState = TransferState.Pause;
                            }
                        }
                    };
                        for (int i = 0; i < count; i++)
                        {
                            // The loop is sequential and the body ignores its loop-state argument,
                            // so null is passed for it.
                            body(i, null);
                        }
            });
        }
    }
}

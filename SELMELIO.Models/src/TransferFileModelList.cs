using System.Collections.Generic;
using System.Linq;
using SELMELIO.Enums;

namespace SELMELIO.Models
{
    #region TransferFileModelList

    /// <summary>
    /// 文件队列模型集合
    /// </summary>
    public class TransferFileModelList : EnumSafeList<TransferFileModel>
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public TransferFileModelList() : base()
        {
            
        }

        #endregion

        /// <summary>
        /// The job at that place in the list, or null past its end.
        /// </summary>
        public TransferFileModel GetTransFileByIndex(int index)
        {
            return this.ElementAtOrDefault(index);
        }

        /// <summary>
        /// The first waiting job, for a worker to take (the worker marks it transferring), or null.
        /// </summary>
        public TransferFileModel PickWaitTransFile()
        {
            lock (this)
            {
                return this.FirstOrDefault(t => t.TransState == TransferState.Waiting);
            }
        }

        /// <summary>
        /// Every job by its place in the list, as the list stands now.
        /// </summary>
        public Dictionary<int, TransferFileModel> GetAllTransFile()
        {
            return this.Select((t, i) => new KeyValuePair<int, TransferFileModel>(i, t)).ToDictionary(p => p.Key, p => p.Value);
        }
    }

    #endregion
}

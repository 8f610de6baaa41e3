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
    }

    #endregion
}

/*
 * Observable list of TransferTextbookModel items; adds and removes raise collection-change events
 * for bound views.
 */
using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
    public class TransferTextbookModelList : ObservableCollection<TransferTextbookModel>
    {
        #region 构造函数

        public TransferTextbookModelList()
        {
        }

        #endregion
    }
}

/*
 * Observable list of TransferJournalModel items; adds and removes raise collection-change events
 * for bound views.
 */
using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
    public class TransferJournalModelList : ObservableCollection<TransferJournalModel>
    {
        #region 构造函数

        public TransferJournalModelList()
        {
        }

        #endregion
    }
}

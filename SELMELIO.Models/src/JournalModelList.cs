using System.Collections.ObjectModel;
using SELMELIO.Utilities;

namespace SELMELIO.Models
{
    /// <summary>
    /// 期刊列表
    /// </summary>
    public class JournalModelList : ObservableCollection<JournalModel>
    {
    }
}

using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
    /// <summary>
    /// 元件列表
    /// </summary>
    public class MetaList : ObservableCollection<MetaModel>
    {
    }
}

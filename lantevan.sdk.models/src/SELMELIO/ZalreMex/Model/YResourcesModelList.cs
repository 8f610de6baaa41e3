using System.Collections.ObjectModel;

namespace SELMELIO.ZalreMex.Model
{
    public class YResourcesModelList : ObservableCollection<YResourcesModel>
    {
    }
}

using SELMELIO.Models;
using SELMELIO.Base;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// Observable collection, so adding or removing entries updates bound lists without extra code.
    /// </summary>
    public class ShareBookDataModelList : System.Collections.ObjectModel.ObservableCollection<ShareBookDataModel>
    {

    }
}

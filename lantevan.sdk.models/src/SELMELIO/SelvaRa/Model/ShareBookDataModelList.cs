/*
 * An ObservableCollection of ShareBookDataModel that raises collection-change events as entries
 * are added or removed.
 */
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Model
{
    public class ShareBookDataModelList : System.Collections.ObjectModel.ObservableCollection<ShareBookDataModel>
    {

    }
}

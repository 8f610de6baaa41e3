/*
 * An observable list of SharedResDataModel items, giving a concrete type that the "resList" JSON
 * array can deserialize into while raising collection-change notifications for bound views.
 */
using System.Collections.ObjectModel;

namespace SELMELIO.ZalreMex.Model
{
    public class SharedResDataModelList : ObservableCollection<SharedResDataModel>
    {

    }
}

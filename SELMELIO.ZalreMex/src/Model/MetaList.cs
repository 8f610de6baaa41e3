/*
 * An ObservableCollection of MetaModel pairs, so adding or removing an item raises
 * CollectionChanged.
 */
using System.Collections.ObjectModel;

namespace SELMELIO.ZalreMex.Model
{
    public class MetaList : ObservableCollection<MetaModel>
    {
    }
}

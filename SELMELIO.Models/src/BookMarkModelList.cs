/*
 * Bookmark collection that raises change notifications when items are added, removed or replaced.
 */
using SELMELIO.Attributes;
using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
    public class BookMarkModelList : ObservableCollection<BookMarkModel>
    {
    }
}

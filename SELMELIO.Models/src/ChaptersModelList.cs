/*
 * Observable collection of ChaptersModel items that raises change notifications when edited.
 */
using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
    public class ChaptersModelList : ObservableCollection<ChaptersModel>
    {
    }
}

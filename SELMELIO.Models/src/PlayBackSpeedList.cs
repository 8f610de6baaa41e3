/*
 * An observable collection of PlayBackSpeed items that adds no members of its own.
 */
using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
    public class PlayBackSpeedList : ObservableCollection<PlayBackSpeed>
    {
    }
}

/*
 * Observable collection of PlaybackSpeed options that adds no members of its own.
 */
using System.Collections.ObjectModel;

namespace lantevan.sdk.models
{
    public class PlaybackSpeedList : ObservableCollection<PlaybackSpeed>
    { }
}

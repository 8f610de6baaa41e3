using lantevan.sdk.reader.Lesson.Prepare.Models;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>A chapter's favourites waiting to be synced: keyed by its first chapter id.</summary>
    public class SyncEntity
    {
        public string Key { get; set; }

        public ChaptersInfo ChapterInfo { get; set; }

        public SyncStateEnum SyncState { get; set; }
    }
}

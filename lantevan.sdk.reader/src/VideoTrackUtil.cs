using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;

namespace lantevan.sdk.reader
{
    /// <summary>
    /// Usage records of the video players.
    /// </summary>
    public static class VideoTrackUtil
    {
        /// <summary>
        /// Records that a video was viewed: its title, its address and its length (ms).
        /// </summary>
        public static void VideoTrackRecord(long duration, string title, string filePath)
        {
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionType = "video",
                Passive = title,
                Request = filePath,
                Params = "duration:" + duration
            });
        }
    }
}

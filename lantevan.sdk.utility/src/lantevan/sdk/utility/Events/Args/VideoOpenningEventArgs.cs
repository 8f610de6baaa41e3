using System;

namespace lantevan.sdk.utility.Events.Args
{
    /// <summary>
    /// A video a player opens: its address and whether it is a video.
    /// </summary>
    public class VideoOpenningEventArgs : EventArgs
    {
        public VideoOpenningEventArgs(string url, bool isVideo)
        {
            Url = url;
            IsVideo = isVideo;
        }

        public string Url { get; private set; }

        public bool IsVideo { get; private set; }
    }
}

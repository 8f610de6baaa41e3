using System;

namespace lantevan.sdk.utility.Events.Args
{
    /// <summary>
    /// A video a player stops or closes: its address and whether it is a video.
    /// </summary>
    public class VideoClosedEventArgs : EventArgs
    {
        public VideoClosedEventArgs(string url, bool isVideo)
        {
            Url = url;
            IsVideo = isVideo;
        }

        public string Url { get; private set; }

        public bool IsVideo { get; private set; }
    }
}

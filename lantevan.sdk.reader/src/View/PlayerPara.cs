using System;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// StartTime and EndTime hold milliseconds as text. They are read on load and written back
    /// floored on confirm.
    /// </summary>
    public class PlayerPara
    {
        public bool PlayWhenLoaded { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public string Poster { get; set; } = string.Empty;
        public string FilePath { get; set; }
        public string Title { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public PlayerMode PlayerMode { get; set; }
        public Boolean CloseWhenPlayCompleted { get; set; }
    }
}

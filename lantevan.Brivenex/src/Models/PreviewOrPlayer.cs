using System.ComponentModel;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 预览或播放: the page reads the description from the previewOrPlayer cookie.
    /// </summary>
    public enum PreviewOrPlayer
    {
        [Description("preview")]
        Preview,
        [Description("player")]
        Play
    }
}

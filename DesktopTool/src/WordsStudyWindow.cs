using System.Windows;
using Rostrum.Controls;

namespace DesktopTool
{
    /// <summary>
    /// The word study's window.
    /// </summary>
    public class WordsStudyWindow : FrameWindow
    {
        public WordsStudyWindow(FrameworkElement content, string url)
            : base(content, "单词学习")
        {
            Url = url;
        }

        /// <summary>
        /// The page it was opened on.
        /// </summary>
        public string Url { get; }
    }
}

namespace SELMELIO.Windows
{
    /// <summary>
    /// A short message shown as a toast, with its icon.
    /// </summary>
    public class ToastInfo
    {
        /// <summary>The image of the players' "play next" toast (an application resource key).</summary>
        public const string cPlayNextVRImage = "Lantevan.BtnText.ZhyYj";

        public ToastInfo()
        {
        }

        /// <summary>A toast with its text and image (an application resource key, or the image).</summary>
        public ToastInfo(string content, object resourceImage)
        {
            Content = content;
            ResourceImage = resourceImage;
        }

        /// <summary>The image the toast shows.</summary>
        public object ResourceImage { get; set; }

        public string Content { get; set; }

        public ToastMessageIconType IconType { get; set; }

        /// <summary>Shown in a larger type (the reader's full-screen toasts).</summary>
        public bool BigSize { get; set; }

        /// <summary>How long the toast shows (the toaster's default when not set).</summary>
        public System.TimeSpan? Duration { get; set; }

        /// <summary>
        /// What the toast reports, for receivers that act on it (a ToastType description).
        /// </summary>
        public string Info { get; set; }

        /// <summary>
        /// The data of what the toast reports.
        /// </summary>
        public object Data { get; set; }
    }
}

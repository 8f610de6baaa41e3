namespace SELMELIO.Windows
{
    /// <summary>
    /// A short message shown as a toast, with its icon.
    /// </summary>
    public class ToastInfo
    {
        public string Content { get; set; }

        public ToastMessageIconType IconType { get; set; }

        /// <summary>Shown in a larger type (the reader's full-screen toasts).</summary>
        public bool BigSize { get; set; }

        /// <summary>How long the toast shows (the toaster's default when not set).</summary>
        public System.TimeSpan? Duration { get; set; }
    }
}

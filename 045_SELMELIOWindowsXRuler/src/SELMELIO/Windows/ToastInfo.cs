namespace SELMELIO.Windows
{
    /// <summary>
    /// A short message shown as a toast, with its icon.
    /// </summary>
    public class ToastInfo
    {
        public string Content { get; set; }

        public ToastMessageIconType IconType { get; set; }
    }
}

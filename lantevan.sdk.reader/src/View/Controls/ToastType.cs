using System.ComponentModel;

namespace lantevan.sdk.reader.View.Controls
{
    /// <summary>
    /// What a toast (SELMELIO.Windows.ToastInfo) reports; its Info is the value's description.
    /// </summary>
    public enum ToastType
    {
        [Description("PDF阅读")]
        PDFRead,

        [Description("下载状态改变")]
        DownloadChangeStatus
    }
}

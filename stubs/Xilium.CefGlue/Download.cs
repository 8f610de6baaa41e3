// Stand-in for Xilium.CefGlue's download handling (not served by any registry here): the
// handler's hooks, the item and the two callbacks. The stand-in browser never downloads, so
// nothing calls the hooks but the code that hosts them.
using System;

namespace Xilium.CefGlue
{
    public sealed class CefDownloadItem
    {
        public string Url { get; set; }
        public int PercentComplete { get; set; }
        public long CurrentSpeed { get; set; }
    }

    public sealed class CefBeforeDownloadCallback
    {
        public void Continue(string downloadPath, bool showDialog)
        {
        }
    }

    public sealed class CefDownloadItemCallback
    {
        public void Cancel()
        {
        }
    }

    public abstract class CefDownloadHandler
    {
        protected virtual void OnBeforeDownload(CefBrowser browser, CefDownloadItem downloadItem, string suggestedName, CefBeforeDownloadCallback callback)
        {
        }

        protected virtual void OnDownloadUpdated(CefBrowser browser, CefDownloadItem downloadItem, CefDownloadItemCallback callback)
        {
        }
    }
}

namespace Xilium.CefGlue.Platform.Windows
{
    [Flags]
    public enum WindowStyleEx : uint
    {
        WS_EX_APPWINDOW = 0x00040000,
    }
}

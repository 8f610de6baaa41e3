// Stand-in for Xilium.CefGlue (not served by any registry here): the request, resource and
// focus handler bases the project's code derives from. Plain: with no engine, no request reaches
// them; a resource handler made from a file keeps the file's bytes and mime type.
using System;
using System.IO;

namespace Xilium.CefGlue
{
    public enum CefResourceType
    {
        MainFrame = 0,
        SubFrame,
        Stylesheet,
        Script,
        Image,
        FontResource,
        SubResource,
        Object,
        Media,
        Worker,
        SharedWorker,
        Prefetch,
        Favicon,
        Xhr,
        Ping,
        ServiceWorker,
        CspReport,
        PluginResource
    }

    public sealed class CefRequest
    {
        public string Url { get; set; }
        public string Method { get; set; } = "GET";
        public CefResourceType ResourceType { get; set; }
    }

    /// <summary>A key event the browser received.</summary>
    public sealed class CefKeyEvent
    {
        public int WindowsKeyCode { get; set; }
    }

    public abstract class CefFocusHandler
    {
        protected virtual void OnGotFocus(CefBrowser browser)
        {
        }
    }

    public abstract class CefResourceHandler : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>Serves a whole stream with a mime type.</summary>
    public class CefDefaultResourceHandler : CefResourceHandler
    {
        public CefDefaultResourceHandler(byte[] data, string mimeType)
        {
            Data = data;
            MimeType = mimeType;
        }

        public byte[] Data { get; private set; }

        public string MimeType { get; }

        /// <summary>Reads the file now when <paramref name="loadIntoMemory"/> is true, else on first use.</summary>
        public static CefDefaultResourceHandler FromFilePath(string path, string mimeType, bool loadIntoMemory)
        {
            return new CefDefaultResourceHandler(File.ReadAllBytes(path), mimeType);
        }

        protected override void Dispose(bool disposing)
        {
            Data = null;
            base.Dispose(disposing);
        }
    }

    public abstract class CefResourceRequestHandler
    {
        protected virtual CefResourceHandler GetResourceHandler(CefBrowser browser, CefFrame frame, CefRequest request)
        {
            return null;
        }
    }

    public abstract class CefRequestHandler : IDisposable
    {
        protected virtual CefResourceRequestHandler GetResourceRequestHandler(CefBrowser browser, CefFrame frame, CefRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return null;
        }

        protected virtual CefResourceHandler GetResourceHandler(CefBrowser browser, CefFrame frame, CefRequest request)
        {
            return null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

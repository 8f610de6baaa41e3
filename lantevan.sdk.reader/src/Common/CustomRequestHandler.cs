/*
 * Serves a local PNG file in place of any browser image request ending in images/bg.png, and
 * deletes that file when the handler is disposed. Each request gets a small per-request handler
 * that calls back into GetResourceHandler. The resource handlers it creates are kept in a list so
 * Dispose can release them before removing the file.
 */
using System.Collections.Generic;

using System.IO;

using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using System;

namespace lantevan.sdk.reader.Common
{
    public class CustomRequestHandler : CefRequestHandler
    {
        private const string PngMimeType = "image/png";

        /// <summary>
        /// If this file does not exist when a request arrives, the request gets default handling.
        /// </summary>
        public string BgFilePath { get; set; }


        /// <summary>
        /// Holds every handler handed out so Dispose can release each of them.
        /// </summary>
        private List<CefDefaultResourceHandler> mCustomResHandlers = new List<CefDefaultResourceHandler>();

        protected override CefResourceHandler GetResourceHandler(CefBrowser browser, CefFrame frame, CefRequest request)
        {
            if (request.ResourceType == CefResourceType.Image)
            {
                // The suffix match ignores case, but a URL with a query string after bg.png does
                // not match.
                if (request.Url.EndsWith("images/bg.png", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!File.Exists(BgFilePath))
                    {
                        return base.GetResourceHandler(browser, frame, request);
                    }

                    var handler = CefDefaultResourceHandler.FromFilePath(BgFilePath, PngMimeType, true);

                    mCustomResHandlers.Add(handler);

                    return handler;
                }
            }

            return base.GetResourceHandler(browser, frame, request);
        }

        protected override void Dispose(bool disposing)
        {
            // The handlers are released before the background file is deleted.
            foreach (var item in mCustomResHandlers)
            {
                item.Dispose();
            }

            mCustomResHandlers.Clear();

            {
                try
                {
                    // Delete failures are swallowed so disposal always reaches base.Dispose.
                    if (File.Exists(BgFilePath)) File.Delete(BgFilePath);
                }
                catch { }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each request gets a per-request handler that asks GetResourceHandler above, so the
        /// background is served from BgFilePath and other requests follow the default handling.
        /// </summary>
        protected override CefResourceRequestHandler GetResourceRequestHandler(CefBrowser browser, CefFrame frame, CefRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            // A new wrapper is made for each request, and disableDefaultHandling is left as CEF
            // passed it.
            return new BgResourceRequestHandler(this);
        }

        private class BgResourceRequestHandler : CefResourceRequestHandler
        {
            private readonly CustomRequestHandler mOwner;

            public BgResourceRequestHandler(CustomRequestHandler owner)
            {
                mOwner = owner;
            }

            protected override CefResourceHandler GetResourceHandler(CefBrowser browser, CefFrame frame, CefRequest request)
            {
                // Calls the owner's protected override, which the nested class can reach.
                return mOwner.GetResourceHandler(browser, frame, request);
            }
        }
    }
}

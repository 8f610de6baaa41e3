// Stand-in for Xilium.CefGlue (not served by any registry here): the browser host and the window,
// settings and client handed to it. Plain: focus, resize notices and developer tools do nothing
// visible.
using System;

namespace Xilium.CefGlue
{
    /// <summary>A browser client; the defaults handle everything.</summary>
    public abstract class CefClient
    {
    }

    public sealed class CefBrowserSettings
    {
    }

    public struct CefPoint
    {
        public CefPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }
        public int Y { get; }
    }

    public sealed class CefWindowInfo
    {
        public IntPtr ParentHandle { get; private set; }
        public string Name { get; set; }
        public Platform.Windows.WindowStyleEx StyleEx { get; set; }

        public static CefWindowInfo Create()
        {
            return new CefWindowInfo();
        }

        public void SetAsPopup(IntPtr parentHandle, string name)
        {
            ParentHandle = parentHandle;
            Name = name;
        }
    }

    /// <summary>The host side of a browser: it keeps whether it has the focus and whether its tools are shown.</summary>
    public sealed class CefBrowserHost
    {
        internal CefBrowserHost(CefBrowser browser)
        {
            Browser = browser;
        }

        public CefBrowser Browser { get; }
        public bool HasFocus { get; private set; }
        public bool HasDevTools { get; private set; }

        /// <summary>The browser's native window; the stand-in has none.</summary>
        public IntPtr GetWindowHandle()
        {
            return IntPtr.Zero;
        }

        public void SetFocus(bool focus)
        {
            HasFocus = focus;
        }

        public void NotifyMoveOrResizeStarted()
        {
        }

        /// <summary>Number of times the browser was told its view was resized.</summary>
        public int ResizeCount { get; private set; }

        public void WasResized()
        {
            ResizeCount++;
        }

        public void ShowDevTools(CefWindowInfo windowInfo, CefClient client, CefBrowserSettings browserSettings, CefPoint inspectElementAt)
        {
            HasDevTools = true;
        }
    }
}

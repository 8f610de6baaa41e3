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

    /// <summary>The host side of a browser.</summary>
    public sealed class CefBrowserHost
    {
        /// <summary>The browser's native window; the stand-in has none.</summary>
        public IntPtr GetWindowHandle()
        {
            return IntPtr.Zero;
        }

        public void SetFocus(bool focus)
        {
        }

        public void NotifyMoveOrResizeStarted()
        {
        }

        public void WasResized()
        {
        }

        public void ShowDevTools(CefWindowInfo windowInfo, CefClient client, CefBrowserSettings browserSettings, CefPoint inspectElementAt)
        {
        }
    }
}

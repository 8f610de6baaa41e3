// Stand-in for Xilium.CefGlue.WindowsForms (the WinForms browser control of Xilium.CefGlue, not
// served by any registry here): a plain stand-in with no browser engine. Loading an address sets
// the main frame's address and raises the load events at once; nothing is drawn and no script
// runs.
using System;
using System.Windows.Forms;
using Xilium.CefGlue.Wrapper;

namespace Xilium.CefGlue.WindowsForms
{
    public enum CefRenderMode
    {
        Default,
        OnTimer,
    }

    public class LoadStartEventArgs : EventArgs
    {
    }

    public class LoadEndEventArgs : EventArgs
    {
        public LoadEndEventArgs(CefFrame frame, int httpStatusCode)
        {
            Frame = frame;
            HttpStatusCode = httpStatusCode;
        }

        public CefFrame Frame { get; }
        public int HttpStatusCode { get; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(CefErrorCode errorCode, string errorText, string failedUrl)
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
            FailedUrl = failedUrl;
        }

        public CefErrorCode ErrorCode { get; }
        public string ErrorText { get; }
        public string FailedUrl { get; }
    }

    public class StderrDataEventArgs : EventArgs
    {
        public StderrDataEventArgs(string data)
        {
            Data = data;
        }

        public string Data { get; }
    }

    public class BeforePopupEventArgs : EventArgs
    {
        public BeforePopupEventArgs(string targetUrl)
        {
            TargetUrl = targetUrl;
        }

        public string TargetUrl { get; }
        public CefWindowInfo WindowInfo { get; } = new CefWindowInfo();
    }

    public class TitleChangedEventArgs : EventArgs
    {
    }

    /// <summary>The loading state of the page changed.</summary>
    public class LoadingStateChangeEventArgs : EventArgs
    {
    }

    /// <summary>A key the page got (the reader closes its players on Escape).</summary>
    public class CefKeyboradEvent : EventArgs
    {
        public CefKeyboradEvent(CefKeyEvent keyEvent)
        {
            CefKeyEvent = keyEvent;
        }

        public CefKeyEvent CefKeyEvent { get; }
    }

    /// <summary>The browser behind the control and the router its pages' queries reach.</summary>
    public sealed class NativeBrowser
    {
        internal NativeBrowser(CefBrowser browser)
        {
            Browser = browser;
            MessageRouter = new CefMessageRouterBrowserSide(new CefMessageRouterConfig());
        }

        public CefBrowser Browser { get; }
        public CefMessageRouterBrowserSide MessageRouter { get; }
    }

    /// <summary>Asked before the browser goes to an address; true cancels the navigation (the page's
    /// call is handled by the caller).</summary>
    public delegate bool OnBeforeBrowseHandle(string url);

    public class CefWebBrowser : Control
    {
        private readonly CefBrowser mBrowser = new CefBrowser();

        public CefWebBrowser()
        {
            NativeBrowser = new NativeBrowser(mBrowser);
        }

        public event EventHandler<LoadStartEventArgs> FrameLoadStart;
        public event EventHandler<LoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadEndEventArgs> LoadEnd;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<StderrDataEventArgs> OnAcceptStderrData;
        public event EventHandler<BeforePopupEventArgs> BeforePopup;
        public event EventHandler BrowserCreated;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<LoadStartEventArgs> LoadStarted;
        public event EventHandler<LoadingStateChangeEventArgs> LoadingStateChange;
        public event EventHandler<CefKeyboradEvent> CefKeyboardHandler;

        /// <summary>The handler of the page's downloads; the stand-in starts none.</summary>
        public CefDownloadHandler DownloadHandler { get; set; }

        /// <summary>The address the browser opens when it is made.</summary>
        public string StartUrl { get; set; }

        /// <summary>The browser (with no engine, it exists as soon as the control does).</summary>
        public CefBrowser Browser => mBrowser;

        /// <summary>Whether the browser was made.</summary>
        public bool Created => true;

        public CefRequestHandler RequestHandler { get; set; }

        /// <summary>Asked for an address whether touches there are turned into mouse events.</summary>
        public MapTouchToMouse MapTouchToMouse { get; set; }

        /// <summary>The main frame's address.</summary>
        public string Address => mBrowser.MainFrame.Url;

        /// <summary>The page's title; the stand-in has no page, so it is the address.</summary>
        public string Title { get; private set; }

        public NativeBrowser NativeBrowser { get; }
        public CefRenderMode RenderMode { get; set; }
        public bool LivesInRenderProcess { get; set; }
        public string ResourcesDirectoryPath { get; set; }

        public System.Windows.Visibility Visibility
        {
            get { return Visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden; }
            set { Visible = value == System.Windows.Visibility.Visible; }
        }

        public bool IsAllowBrowerBackForworad { get; set; }

        public OnBeforeBrowseHandle OnBeforeBrowseCallBack { get; set; }

        public CefBrowser GetBrowser()
        {
            return mBrowser;
        }

        /// <summary>Loads an address (StartUrl when empty) unless OnBeforeBrowseCallBack cancels it.</summary>
        public void NavigateTo(string url)
        {
            url = string.IsNullOrEmpty(url) ? StartUrl : url;
            if (string.IsNullOrEmpty(url) || (OnBeforeBrowseCallBack?.Invoke(url) ?? false))
            {
                return;
            }
            LoadStarted?.Invoke(this, new LoadStartEventArgs());
            LoadingStateChange?.Invoke(this, new LoadingStateChangeEventArgs());
            Load(url);
            LoadingStateChange?.Invoke(this, new LoadingStateChangeEventArgs());
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BrowserCreated?.Invoke(mBrowser, EventArgs.Empty);
            if (!string.IsNullOrEmpty(StartUrl))
            {
                NavigateTo(StartUrl);
            }
        }

        public CefFrame GetMainFrame()
        {
            return mBrowser.MainFrame;
        }

        public void Load(string url)
        {
            var frame = mBrowser.MainFrame;
            frame.Url = url;
            mBrowser.History.Add(url);
            Title = url;
            TitleChanged?.Invoke(this, new TitleChangedEventArgs());
            FrameLoadStart?.Invoke(this, new LoadStartEventArgs());
            FrameLoadEnd?.Invoke(this, new LoadEndEventArgs(frame, 200));
            LoadEnd?.Invoke(this, new LoadEndEventArgs(frame, 200));
        }

        public void LoadUrl(string url)
        {
            Load(url);
        }

        public void ExecuteJavaScript(string code, string url, int line)
        {
            mBrowser.MainFrame.ExecuteJavaScript(code, url, line);
        }
    }
}

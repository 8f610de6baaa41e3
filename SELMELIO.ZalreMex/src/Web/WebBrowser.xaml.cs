using System;
using System.Windows;

namespace SELMELIO.ZalreMex.Web
{
    /// <summary>
    /// 网页窗口: a page in a window; UrlNavigateErrorCallBack hears whether the page failed to load.
    /// </summary>
    public partial class WebBrowser : Window
    {
        public WebBrowser(string url)
        {
            InitializeComponent();
            cefBrowser.StartUrl = url;
            cefBrowser.LoadEnd += (s, e) => UrlNavigateErrorCallBack?.Invoke(false);
            cefBrowser.LoadError += (s, e) => UrlNavigateErrorCallBack?.Invoke(true);
        }

        /// <summary>
        /// true when the page failed to load, false when it loaded
        /// </summary>
        public Action<bool> UrlNavigateErrorCallBack { get; set; }

        public void NavigateTo(string url)
        {
            cefBrowser.NavigateTo(url);
        }
    }
}

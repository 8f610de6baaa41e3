using System.Windows;
using Xilium.CefGlue.WindowsForms;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 资源预览: a resource's preview page.
    /// </summary>
    public partial class WebResPreviewWin : Window
    {
        public WebResPreviewWin(string url)
        {
            InitializeComponent();
            // Set after InitializeComponent, which creates cefBrowser; the browser opens this
            // address when it starts.
            cefBrowser.StartUrl = url;
        }

        public CefWebBrowser CefBrowser
        {
            get { return cefBrowser; }
        }
    }
}

/*
 * Shows a PDF in an embedded CEF browser under the shared player toolbar and zooms it by setting
 * CSS zoom on the page body. Init stores the path and loads it. InitToolBar wires the toolbar's
 * zoom buttons to handlers that step an integer level and then call ZoomPdf. ZoomPdf turns that
 * level into a scale factor and injects it with JavaScript.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.Player.Players.UserControls
{
    /// <summary>
    /// PdfPlayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class PdfPlayerControl : PlayerBaseControl
    {
        private int mTotalPageNum = 0;
        /// <summary>
        /// Zoom step, where 1 means scale 1. Zoom-in stops at 5, but zoom-out keeps lowering it, so
        /// levels below 1 shrink the page.
        /// </summary>
        private int InitZoomLevel = 1;
       
        private string mPdfPath;
        
        public PdfPlayerControl()
        {
            InitializeComponent();
            this.PlayerToolBar = this.ucToolBar;
            this.CefBrowser = this.cefBrowser;
        }

        #region 初始化
        public void Init(string url, bool showCloseBtn = true, bool showMinimizeBtn = true)
        {
            this.Tag = url;
            mPdfPath = url;
            
            ucToolBar.ToolBarShow(showCloseBtn, showMinimizeBtn);
            cefBrowser.LoadUrl(url);
        }
        protected override void InitToolBar()
        {
            this.mInitCtrl = true;
            ucToolBar.InitIcon();
            ucToolBar.ZoominClick = btnZoomin_Click;
            ucToolBar.ZoomoutClick = btnZoomout_Click;
        }
        /// <summary>
        /// 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomout_Click(object sender, EventArgs e)
        {
            InitZoomLevel += -1;
            ZoomPdf();
        }

        /// <summary>
        /// 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomin_Click(object sender, EventArgs e)
        {
            // At level 5 the scale is 1.25^4 ≈ 2.44; further clicks do nothing.
            if (InitZoomLevel >= 5)
            { 
                return;
            }
            InitZoomLevel += 1;
            ZoomPdf();
        }
        #endregion

        /// <summary>
        /// Scales the page by a quarter for each level above 1 (and shrinks it below).
        /// </summary>
        private void ZoomPdf()
        {
            // Invariant culture keeps "." as the decimal separator so the script parses in any
            // locale; level 3 gives 1.5625, level 0 gives 0.8.
            var scale = Math.Pow(1.25, InitZoomLevel - 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
            cefBrowser.ExecuteJavaScript("document.body.style.zoom='" + scale + "';", cefBrowser.GetMainFrame().GetUrl(), 0);
        }

        private void cefBrowser_OnAcceptStderrData(object sender, Xilium.CefGlue.WindowsForms.StderrDataEventArgs e)
        {
            // CEF's stderr output is kept as info-level log entries.
            SELMELIO.Logs.Logger.Info(e.Data);
        }
    }
}

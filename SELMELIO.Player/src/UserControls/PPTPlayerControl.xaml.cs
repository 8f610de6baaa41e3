/*
 * Shows a slide deck through a web viewer page in an embedded browser, and keeps a window panel
 * and the toolbar in step with it. Init stores the index and content URLs, finds the owning
 * window, wires the toolbar buttons, then loads the index page with the file, start page and a
 * render flag in the query. Toolbar buttons steer the page by running script in it. The page's
 * dollar-separated messages arrive at SwitchMessages and set the page count and current page on
 * the panel.
 */
namespace SELMELIO.Player.Players.UserControls
{
    using System;
    using System.Web;
    using System.Windows;
    using System.Windows.Controls;
    using SELMELIO.Cef;
    using SELMELIO.Logs;
    using SELMELIO.Utilities;
    using SELMELIO.WinAPI;
    using SELMELIO.Windows;
    using SELMELIO.Controls.Panels;
    using Xilium.CefGlue;
    using System.Windows.Interop;
    
    /// <summary>
    /// PPTPlayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class PPTPlayerControl : PlayerBaseControl
    {
        /// <summary>
        /// Last total page count parsed from a page message, or 0 if the message was malformed.
        /// </summary>
        private int mTotalPageNum;

        /// <summary>
        /// Path or URL of the source deck; empty means the panel is told to hide the deck.
        /// </summary>
        private string mPPtFile;

        private Window mOwnerWin;

        public PPTPlayerControl()
        {
            this.InitializeComponent();
            this.PlayerToolBar = this.ucToolBar;
            this.CefBrowser = this.cefBrowser;
        }

        public void Init(string url, int pageNum, string pptFile, string indexUrl, bool showCloseBtn = true, bool showMinimizeBtn = true)
        {
            base.mIndexUrl = indexUrl;
            this.mOwnerWin = SELMELIO.Player.Common.Utils.FindParentWindow(this as DependencyObject);
            base.mContentUrl = url;
            this.InitToolBar();
            this.mPPtFile = pptFile;
            // With no source file, the start page goes to the panel at once; otherwise the page's
            // own reports set it.
            if (string.IsNullOrEmpty(this.mPPtFile))
            {
                this.PageSelectionChanged(pageNum);
                this.winPanel.ShowPPt(false);
            }
            else
            {
                this.winPanel.ShowPPt(true);
            }
            string str = string.Empty;
            if (!SELMELIO.Utilities.Utility.IsSupportHardwareRendering())
            {
                str = "&softRender=1";
            }
            if (!string.IsNullOrEmpty(pptFile))
            {
                // With a source file, the deck panel stays in layout but is hidden and shrunk to
                // one pixel square.
                this.winPanel.PPtParentPanel.Visibility = Visibility.Hidden;
                this.winPanel.PPtParentPanel.Width = 1;
                this.winPanel.PPtParentPanel.Height = 1;
            }
            // UrlEncode writes spaces as "+", so they become %20; a literal "+" is already %2b and
            // is untouched. Example: "my deck.pptx", page 3, no hardware rendering gives
            // "?viewer=ppt&filename=my%20deck.pptx&pageNum=3&softRender=1".
            base.InitCefBrowser(this.cefBrowser, this.host1, this.mIndexUrl + "?viewer=ppt&filename=" + (HttpUtility.UrlEncode(pptFile) ?? string.Empty).Replace("+", "%20") + "&pageNum=" + pageNum + str, null);
            this.winPanel.ShowSrcPPT(showMinimizeBtn);
            this.winPanel.ShowClose(showCloseBtn);
            this.winPanel.ShowMinimize(showMinimizeBtn);
        }

        protected override void InitToolBar()
        {
            this.ucToolBar.SetDocViewer(this, ToolBarType.PPTView);
            this.ucToolBar.InitToolBar();
            this.ucToolBar.RegistEvent(new EventHandler(this.btnPPt_Click), new EventHandler(this.btnPrevPage_Click), new EventHandler(this.btnNextPage_Click), new EventHandler(this.BtnShowCataLog_Click));
        }

        public override void SetPageCount(int nPageCount)
        {
            // The toolbar's own page count is collapsed only when the panel reports it accepted
            // the count.
            if (this.winPanel.SetPageCount(nPageCount, true))
            {
                this.ucToolBar.SetPageCountVisibility(Visibility.Collapsed);
            }
        }

        private void PageSelectionChanged(int pageNum)
        {
            if (this.winPanel.PageSelectionChanged(pageNum))
            {
                this.ucToolBar.SetPageCountVisibility(Visibility.Collapsed);
            }
        }

        private void btnPPt_Click(object sender, EventArgs e)
        {
            if (this.mPPtFile.Contains("http://"))
            {
                // Process.Start hands the path or URL to the shell's default handler.
                System.Diagnostics.Process.Start(this.mPPtFile);
            }
            else
            {
                System.Diagnostics.Process.Start(this.mPPtFile);
            }
        }

        private void btnPrevPage_Click(object sender, EventArgs e)
        {
            // Runs goprev in the main frame of the loaded viewer page.
            this.cefBrowser.GetBrowser().GetMainFrame().ExecuteJavaScript("goprev();", null, 0);
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            this.cefBrowser.GetBrowser().GetMainFrame().ExecuteJavaScript("gonext();", null, 0);
        }

        private void BtnShowCataLog_Click(object sender, EventArgs e)
        {
            this.cefBrowser.GetBrowser().GetMainFrame().ExecuteJavaScript("switchLeft();", null, 0);
        }

        public int GetCurPageNum()
        {
            return this.winPanel.GetCurPageNum();
        }

        public override void SwitchMessages(string msg)
        {
            // Matching is by substring, so the total-page test runs first.
            if (msg.Contains("web_total_page"))
            {
                int totalPages;

                try
                {
                    // Needs exactly five fields with the number last: "a$b$c$d$12" gives 12. Any
                    // other field count, or a non-numeric or overflowing last field, gives 0.
                    string[] parts = msg.Split(new char[] { '$' });
                    if (parts.Length == 5)
                    {
                        totalPages = Convert.ToInt32(parts[4]);
                    }
                    else
                    {
                        totalPages = 0;
                    }
                }
                catch
                {
                    totalPages = 0;
                }
                this.mTotalPageNum = totalPages;
                this.SetPageCount(this.mTotalPageNum);
            }
            else if (msg.Contains("web_current_page"))
            {
                int currentPage;
                try
                {
                    string[] parts = msg.Split(new char[] { '$' });
                    if (parts.Length == 5)
                    {
                        currentPage = Convert.ToInt32(parts[4]);
                    }
                    else
                    {
                        currentPage = 0;
                    }
                }
                catch
                {
                    currentPage = 0;
                }
                // A current page of 0 from a bad message is still passed to the panel.
                this.PageSelectionChanged(currentPage);
            }
        }
    }
}

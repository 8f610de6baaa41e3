/*
 * Hosts an H5 page in an embedded CEF browser under the shared player toolbar. Init stores the
 * start URL in both Tag and a field, records whether the extension temp directory should go, sets
 * the toolbar buttons and loads the page. InitToolBar captures the owning window, which later goes
 * with the page's subject JSON to AppToolDataSaveCallback. Before browsing and before showing a
 * signed link, the toolbar's BackUrl is set to the current main-frame URL. When the browser is
 * disposed, the transit temp root may be deleted.
 */
using System;
using System.Windows;
using Xilium.CefGlue.WindowsForms;
using System.IO;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using System.Windows.Controls;
using SELMELIO.Cef.Client;
 
namespace SELMELIO.Player.Players.UserControls
{
    /// <summary>
    /// NormalH5Control.xaml 的交互逻辑
    /// </summary>
    public partial class NormalH5Control : PlayerBaseControl
    {
        //起始URL
        private string mStarturl;
        /// <summary>
        /// 是否立即删除扩展包临时目录
        /// </summary>
        private bool mDelTepdir;
        /// <summary>
        /// Set only in InitToolBar, so subject data saved before that call is passed on with a null
        /// window.
        /// </summary>
        private Window mOwnerWin;
        /// <summary>
        /// Gets the page's JSON plus the owner window; while unset, saved data is silently dropped.
        /// </summary>
        public Action<string, Window> AppToolDataSaveCallback { get; set; }

        public NormalH5Control()
        {  
            InitializeComponent();
            this.PlayerToolBar = this.ucToolBar;
            this.CefBrowser = this.cefBrowser;
        }


        #region 初始化

        /// <param name="url">起始URL</param>
        /// <param name="delTempDir">是否立即删除扩展包临时目录，因为不使用回调，可以在这里传入</param>
        public void Init(string url, bool delTempDir, bool showCloseBtn = true, bool showMinimizeBtn = true)
        {
            // Tag keeps the URL so that disposal can still find its directory after the other
            // fields are no longer of use.
            this.Tag = url;
            mStarturl = url;
            mDelTepdir = delTempDir;
            ucToolBar.ToolBarShow(showCloseBtn, showMinimizeBtn);
            cefBrowser.LoadUrl(url);
        }

        protected override void InitToolBar()
        {
            mOwnerWin = Window.GetWindow(this);
            ucToolBar.InitIcon();
        }

        private void HoookTouchToMouse(string strUrl)
        {
        }

        private bool OnBeforeBrowse( string strUrl)
        {                                  
            // Captures the page being left before navigation replaces it, so the toolbar can
            // return there.
            ucToolBar.BackUrl = cefBrowser.GetBrowser().MainFrame.GetUrl() ; //url保存的最前进URL，即使后退了，传过去的url也不是后退后的browser.MainFrame.GetUrl 
            HoookTouchToMouse(strUrl);
                     
            return true;
        }
        
        private void cefBrowser_OnAcceptStderrData(object sender, StderrDataEventArgs e)
        {
            Logger.Info(e.Data);
        }

        private void CefBrowser_Disposed(object sender, EventArgs e)
        {
            if (mDelTepdir)
            {//是否立即删除扩展包临时目录,因为本界面不会再做回调了
                try
                {
                    // The start URL's directory is only a check; what gets deleted is the whole
                    // transit temp root, recursively.
                    var root = System.IO.Path.GetDirectoryName((string)this.Tag);
                    if (Directory.Exists(root))
                    {
                        root = Transit.GetTransitTempRootPath();
                        if (Directory.Exists(root))
                        { 
                            Directory.Delete(root, true);
                        } 
                    }
                }
                catch (Exception ex)
                {
                    // Failures such as locked files are logged and swallowed, so disposal goes on.
                    Logger.Error(ex);
                }
            }
        }

        #endregion 初始化

        #region 数据交换对象处理

        /// <summary>
        /// The page's subject data goes to the host that asked for it.
        /// </summary>
        public override void LantevanSubjectSave(string jsonData)
        {
            AppToolDataSaveCallback?.Invoke(jsonData, mOwnerWin);
        }

        /// <summary>
        /// Shows the signed link in this player; the toolbar keeps the page to go back to.
        /// </summary>
        public override void GetSignaurl(string url)
        {
            // Must run before LoadUrl, while the main frame still shows the page to return to.
            ucToolBar.BackUrl = cefBrowser.GetMainFrame().GetUrl();
            cefBrowser.LoadUrl(url);
        }
        #endregion
    }
}

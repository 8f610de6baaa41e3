/*
 * Shows a proxied page in an embedded browser and can save its content back as a user resource.
 * Init routes the URL through the HTTP proxy, adds a timestamp parameter and configures the
 * toolbar, while InitToolBar wires the save button only when saving was requested. A save click
 * runs getGGBBase64() in the page. GGBSave takes base64 GGB and PNG data, fills the
 * caller-supplied UserRes and adds or updates it through UserService asynchronously, then invokes
 * SaveCallBack. UserRes and SaveCallBack must be set before a save, or GGBSave only shows a
 * failure message.
 */
namespace SELMELIO.Player.Players.UserControls
{
    using SELMELIO.Controls;
    using SELMELIO.HttpProxy;
    using SELMELIO.Models;
    using SELMELIO.Service.Bll;
    using SELMELIO.Service.Interface;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class GGBPlayerControl : PlayerBaseControl
    {
        private bool mShowSaveBtn;
        private string mPalyUrl;
        private Window mOwnerWin;
        private UserResourceModel mUserRes;
        private Action<string, string, UserResourceModel, Window> mSaveCallBack;
        private bool mSaveClose = true;
        
        public GGBPlayerControl()
        {
            this.InitializeComponent();
            this.PlayerToolBar = this.ucToolBar;
            this.CefBrowser = this.cefBrowser;
        }

        public void Init(string playUrl, bool showSavebtn, bool showCloseBtn = true, bool showMinimizeBtn = true)
        {
            this.mShowSaveBtn = showSavebtn;
            // The proxied URL is kept because the save callback receives it later.
            this.mPalyUrl = HttpProxyServer.GetAccessServerUrl(playUrl);
            // The ticks value gives each load a distinct URL; joining with & presumes the proxied
            // URL already has a query string.
            this.cefBrowser.LoadUrl(this.mPalyUrl + "&v=" + DateTime.Now.Ticks.ToString());
            this.cefBrowser.Visibility = Visibility.Visible;
            this.ucToolBar.Init(showSavebtn, showCloseBtn, showMinimizeBtn);
            // The toolbar is collapsed only when all three flags are false.
            this.ucToolBar.Visibility = (showSavebtn | showCloseBtn) | showMinimizeBtn ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void InitToolBar()
        {
            // Depends on mShowSaveBtn, which Init sets.
            if (!this.mShowSaveBtn)
            {
                this.ucToolBar.BtnSave.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.ucToolBar.BtnSave.Visibility = Visibility.Visible;
                this.ucToolBar.BtnSave.Click += new EventHandler(this.BtnSave_Click);
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            // The script result is not used here, so the click returns without waiting for any
            // data.
            this.cefBrowser.ExecuteJavaScript("getGGBBase64()", this.cefBrowser.GetMainFrame().GetUrl(), 0);
        }

        private void host1_Loaded(object sender, RoutedEventArgs e)
        {
            this.cefBrowser.Focus();
        }

        public override void GGBSave(string ggbBase64, string pngBase64)
        {
            // Without a resource or a callback, nothing is sent to the service.
            if (this.mUserRes == null || this.SaveCallBack == null)
            {
                MessageBox.Show("保存操作失败，请求过程中丢失请求对象。", "友情提示");
            }
            else
            {
                IUserService bll = new UserService();
                UserResourceModel item = this.mUserRes;
                item.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                item.ResData = ggbBase64;
                item.TbImage = pngBase64;
                // Null keywords become empty, and each remaining space becomes a bar: " math  geo
                // " trims to "math  geo" and becomes "math||geo".
                item.Keywords = (item.Keywords ?? string.Empty).Trim().Replace(" ", "|");
                // An empty ID marks a new resource, which gets a new GUID and is added; any other
                // ID is updated in place.
                if (string.IsNullOrEmpty(item.ID))
                {
                    item.ID = Guid.NewGuid().ToString();
                    bll.AsyncAddUserResource(item, delegate {
                        // The callback is read when the async call completes, so a callback
                        // assigned after the save started is the one invoked.
                        Action<string, string, UserResourceModel, Window> saveCallBack = this.SaveCallBack;
                        if (saveCallBack != null)
                        {
                            saveCallBack(this.mPalyUrl, "GGB", item, this.mOwnerWin);
                        }
                    }, delegate (Exception err) {
                        // On failure only the error message is shown and SaveCallBack is not
                        // invoked.
                        string errMsg = "保存操作失败，详细信息：" + (err as Exception).Message;
                        MessageBox.Show(errMsg, "友情提示");
                    });
                }
                else
                {
                    bll.AsyncUpdateUserResource(item, delegate {
                        Action<string, string, UserResourceModel, Window> saveCallBack = this.SaveCallBack;
                        if (saveCallBack != null)
                        {
                            saveCallBack(this.mPalyUrl, "GGB", item, this.mOwnerWin);
                        }
                    }, delegate (Exception err) {
                        string errMsg = "保存操作失败，详细信息：" + (err as Exception).Message;
                        MessageBox.Show(errMsg, "友情提示");
                    });
                }
            }
        }

        public UserResourceModel UserRes
        {
            get
            {
                return this.mUserRes;
            }
            set
            {
                this.mUserRes = value;
            }
        }

        public Action<string, string, UserResourceModel, Window> SaveCallBack
        {
            get
            {
                return this.mSaveCallBack;
            }
            set
            {
                this.mSaveCallBack = value;
            }
        }

        public bool SaveClose
        {
            get
            {
                return this.mSaveClose;
            }
            set
            {
                this.mSaveClose = value;
            }
        }
    }
}

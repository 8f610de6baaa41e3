namespace SELMELIO.Player.Players.UserControls
{
    using SELMELIO.Controls;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ExcelPlayerControl : PlayerBaseControl
    {
        public ExcelPlayerControl()
        {
            this.InitializeComponent();
        }

        public void Init(string url, bool showCloseBtn = true, bool showMinimizeBtn = true)
        {
            this.cefBrowser.LoadUrl(url);
            this.cefBrowser.Visibility = Visibility.Visible;
            this.ucToolBar.Init(showCloseBtn, showMinimizeBtn);
            this.ucToolBar.Visibility = showCloseBtn | showMinimizeBtn ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void InitToolBar()
        {
            this.ucToolBar.BtnZoomin.Click += new EventHandler(this.btnZoomout_Click);
            this.ucToolBar.BtnZoomout.Click += new EventHandler(this.btnZoomin_Click);
        }

        private void btnZoomout_Click(object sender, EventArgs e)
        {
        }

        private void btnZoomin_Click(object sender, EventArgs e)
        {
        }
    }
}

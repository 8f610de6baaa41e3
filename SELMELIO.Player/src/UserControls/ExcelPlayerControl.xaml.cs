/*
 * Shows a page in an embedded browser with a toolbar that can zoom it. Init loads the URL and
 * shows the toolbar only when the close or minimize button is requested. The zoom buttons change
 * one shared factor, clamp it, and apply it to the page as a CSS body zoom through JavaScript.
 */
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
            // Exposes the toolbar and browser through the base class properties.
            this.PlayerToolBar = this.ucToolBar;
            this.CefBrowser = this.cefBrowser;
        }

        public void Init(string url, bool showCloseBtn = true, bool showMinimizeBtn = true)
        {
            this.cefBrowser.LoadUrl(url);
            this.cefBrowser.Visibility = Visibility.Visible;
            this.ucToolBar.Init(showCloseBtn, showMinimizeBtn);
            // The toolbar is collapsed only when both flags are false.
            this.ucToolBar.Visibility = showCloseBtn | showMinimizeBtn ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void InitToolBar()
        {
            this.ucToolBar.BtnZoomin.Click += new EventHandler(this.btnZoomin_Click);
            this.ucToolBar.BtnZoomout.Click += new EventHandler(this.btnZoomout_Click);
        }

        /// <summary>
        /// Zoom factor starts at 1, changes by 0.1 per click and stays between 0.5 and 3.
        /// </summary>
        private double mZoom = 1;

        private void btnZoomout_Click(object sender, EventArgs e)
        {
            // Example: from 0.55, subtracting 0.1 gives 0.45, which Math.Max clamps to 0.5.
            this.mZoom = Math.Max(0.5, this.mZoom - 0.1);
            this.ApplyZoom();
        }

        private void btnZoomin_Click(object sender, EventArgs e)
        {
            this.mZoom = Math.Min(3, this.mZoom + 0.1);
            this.ApplyZoom();
        }

        private void ApplyZoom()
        {
            // Invariant culture writes 1.1 rather than 1,1, so the script text stays valid
            // JavaScript; the script runs against the main frame's current URL.
            this.cefBrowser.ExecuteJavaScript("document.body.style.zoom='" + this.mZoom.ToString(System.Globalization.CultureInfo.InvariantCulture) + "';", this.cefBrowser.GetMainFrame().GetUrl(), 0);
        }

        private void host1_Loaded(object sender, RoutedEventArgs e)
        {
            this.cefBrowser.Focus();
        }
    }
}

/*
 * Shows an HTML page in a CEF browser inside a frameless WPF window that can be dragged by its
 * title grid. The title and logo follow the project branch in the same way as in the game window.
 * Navigation uses the same "calvenix.html" rule as the game window, and the browser is disposed
 * when the window closes.
 */
#region

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SELMELIO.Enums;
using SELMELIO.WinAPI;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using SELMELIO.Logs;
using SELMELIO.LantevanUtility;

#endregion

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// PreviewHtml.xaml 的交互逻辑
    /// </summary>
    public partial class PreviewHtml : Window
    {
        public PreviewHtml()
        {
            InitializeComponent();

            // A left press on the title grid drags the window.
            this.TitleGrid.MouseLeftButtonDown += (s, e) => { DragMove(); };

            // Same rule as the game window: only addresses containing "calvenix.html" return true.
            this.cefBrowser.OnBeforeBrowseCallBack = (ss) =>
                                                         {
                                                             //判断是否是交互游戏，如果是则直接返回
                                                             if (ss.Contains("calvenix.html"))
                                                                 return true;

                                                             return false;
                                                         };
            // Disposing in Closing releases the browser whether the window is closed by the button
            // or by any other route.
            this.Closing += PreviewHtml_Closing;
            // Each listed branch sets its own title and logo; any other branch keeps the XAML
            // defaults.
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanEnglish)
            {
                Title = "启航英语教学系统";
                var bi = new BitmapImage(new Uri("../Images/lantevan_en_logo_title.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanGuangXi)
            {
                Title = "八桂教学通";
                var bi = new BitmapImage(new Uri("../Images/logo_title_gx.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanWuHan)
            {
                Title = "启航智慧教学平台（武汉）";
                var bi = new BitmapImage(new Uri("../Images/logo_title_wh.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
            else if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LantevanInformationTechnology)
            {
                Title = "启航信息技术教学系统";
                var bi = new BitmapImage(new Uri("../Images/logo_title_xxjs.png", UriKind.Relative));
                this.titleImage.Source = bi;
            }
        }

        private void PreviewHtml_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            this.cefBrowser?.Dispose();
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Closing raises the Closing event, which disposes the browser.
            Close();
        }
    }
}

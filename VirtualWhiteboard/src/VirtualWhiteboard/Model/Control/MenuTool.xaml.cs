/*
 * Handlers for the whiteboard menu buttons, which act through the static window references in
 * HelperMethod rather than through their own state. Creating a new cloud board refreshes the
 * current board's thumbnail, sends "OpenBackGroundCanvas" through the message hub and, if a cloud
 * whiteboard window is open, swaps it for a fresh one. Saving clears the drawer's selections and
 * hands a new UploadCloudFile plus the saved board to the view model, unless it is busy. Closing
 * is passed straight to the main window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VirtualWhiteboard.ViewModels;
using MyMessageHub;
using VirtualWhiteboard.Model;
using VirtualWhiteboard.Model.Control;
using Rostrum.Util.FileTransferApi;
using VirtualWhiteboard.View;

namespace VirtualWhiteboard.Model.Control
{
    /// <summary>
    /// MenuTool.xaml 的交互逻辑
    /// </summary>
    public partial class MenuTool : UserControl
    {
        /// <summary>
        /// Plain wrapper over _IsHide; setting it raises no change notification, so bindings to it
        /// will not refresh.
        /// </summary>
        public bool IsHide
        {
            get { return _IsHide; }
            set
            {
                _IsHide = value;
            }
        }
        private bool _IsHide;

        /// <summary>
        /// 初始化
        /// </summary>
        public MenuTool()
        {
            InitializeComponent();
        }
        private List<ImgBtnWithoutText> radioButtonList=new List<ImgBtnWithoutText>();
        private void Button_NewCloud(object sender, RoutedEventArgs e)
        {
            HelperMethod.VirtualWBmainWindow.UpdateCurrentBlackboardThumbnail();
            MessageHub.Execute("OpenBackGroundCanvas");
            // The cloud window is only recreated when one already exists; with no window open,
            // nothing new is shown.
            if (HelperMethod.cloudWhiteboardWindow != null)
            {
                HelperMethod.cloudWhiteboardWindow.Close();
                HelperMethod.cloudWhiteboardWindow = new View.CloudWhiteboardWindow();
                HelperMethod.cloudWhiteboardWindow.Show();
            }
        }

        private void Button_SvaeCloud(object sender, RoutedEventArgs e)
        {
            // 忙中直接退出
            if (HelperMethod.VirtualWBmainWindow.viewModel.IsBusy)
            {
                return;
            }
            // The tool menu is hidden and both kinds of selection are cancelled before SaveBoard
            // runs, so the board is saved with no selection active.
            HelperMethod.VirtualWBmainWindow.VBToolMenu.Visibility = Visibility.Collapsed;
            HelperMethod.VirtualWBmainWindow.viewModel.Drawer.CancelSelected();
            HelperMethod.VirtualWBmainWindow.viewModel.Drawer.CancelSelectedLine();
            // SaveBoard is evaluated as an argument, so the board is saved before the upload
            // starts.
            HelperMethod.VirtualWBmainWindow.viewModel.UploadCloudWhiteboardStart(
                new UploadCloudFile(),
                HelperMethod.VirtualWBmainWindow.SaveBoard()
            );
        }

        private void Button_Close(object sender, RoutedEventArgs e)
        {
            HelperMethod.VirtualWBmainWindow.CloseWhiteBoard();
        }
    }
}

/*
 * Hosts the feedback form over a UserFeedbackViewModel. Closing is cancelled by default and is
 * allowed only when no text or images were entered or the user confirms. Submitting unhooks that
 * check first, so the window then closes without asking.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using SELMELIO.Windows;
using lantevan.sdk.reader.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.sdk.reader.View
{
    public partial class UserFeedbackWindow : Window
    {
        UserFeedbackViewModel mViewModel;

        public UserFeedbackWindow()
        {
            InitializeComponent();
            mViewModel = new UserFeedbackViewModel();
            this.DataContext = mViewModel;
            Closing += UserFeedbackWindow_Closing;
        }

        private void UserFeedbackWindow_Closing(object sender, CancelEventArgs e)
        {
            // Starts cancelled so that declining the question keeps the window open.
            e.Cancel = true;
            if (string.IsNullOrWhiteSpace(mViewModel.Text) && mViewModel.ImgList.Count == 0)
            {
                e.Cancel = false;
            }
            else if (CustomMessageBox.Question("确定关闭吗?", "确定", "取消", this, WindowStartupLocation.CenterOwner))
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Lets the user drag the window by pressing on this grid.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Closing_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void UpdFeedback_Click(object sender, RoutedEventArgs e)
        {
            // Removed before either Close call below, so neither path shows the confirmation; an
            // empty form closes without sending anything.
            Closing -= UserFeedbackWindow_Closing;
            if (string.IsNullOrWhiteSpace(mViewModel.Text) && mViewModel.ImgList.Count == 0)
            {
                Close();
            }
            else
            {
                mViewModel.UpdFeedbackCmd.Execute(null);
                Close();
            }
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace DesktopTool
{
    /// <summary>
    /// 提取计划代码窗口: shows the share code taken from the clipboard (or lets the teacher type
    /// one) and asks to take a copy of the shared lesson plan or folder.
    /// </summary>
    public class PickUpPlanWin : Window
    {
        private const string FolderPrefix = "#复制本文件夹链接";
        private readonly TextBox txtCode = new TextBox { FontSize = 18, Margin = new Thickness(0, 15, 0, 10) };
        private readonly CheckBox chkFolder = new CheckBox { Content = "文件夹分享码", FontSize = 15 };

        /// <param name="shareText">The copied share text; its code follows the last '#'. Empty
        /// when the teacher types the code.</param>
        public PickUpPlanWin(string shareText)
        {
            Title = "提取分享内容";
            Width = 460;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = true;
            shareText = (shareText ?? string.Empty).Trim();
            txtCode.Text = shareText.Substring(shareText.LastIndexOf('#') + 1);
            chkFolder.IsChecked = shareText.StartsWith(FolderPrefix);
            var ok = new Button { Content = "提取", Width = 110, Height = 34, Margin = new Thickness(10, 0, 10, 0), IsDefault = true };
            var cancel = new Button { Content = "取消", Width = 110, Height = 34, Margin = new Thickness(10, 0, 10, 0), IsCancel = true };
            ok.Click += (s, e) =>
            {
                IsTransfer = !string.IsNullOrWhiteSpace(txtCode.Text);
                Close();
            };
            cancel.Click += (s, e) => Close();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 20, 0, 0) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(25) };
            panel.Children.Add(new TextBlock { Text = "请输入或确认分享码", FontSize = 18 });
            panel.Children.Add(txtCode);
            panel.Children.Add(chkFolder);
            panel.Children.Add(buttons);
            Content = panel;
        }

        /// <summary>
        /// The teacher asked to take the copy.
        /// </summary>
        public bool IsTransfer { get; private set; }

        /// <summary>
        /// The code is a folder's. Read on the UI thread: the toolbar's extraction reads it from
        /// its worker.
        /// </summary>
        public bool IsFolder
        {
            get { return Dispatcher.Invoke(() => chkFolder.IsChecked == true); }
            set { chkFolder.IsChecked = value; }
        }

        public string ShareCode
        {
            get { return Dispatcher.Invoke(() => txtCode.Text.Trim()); }
        }
    }
}

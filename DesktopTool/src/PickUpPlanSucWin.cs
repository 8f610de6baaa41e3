using System.Windows;
using System.Windows.Controls;

namespace DesktopTool
{
    /// <summary>
    /// 提取成功窗口: tells that the shared lesson plan or folder was copied and offers where to
    /// go next.
    /// </summary>
    public class PickUpPlanSucWin : Window
    {
        /// <summary>
        /// A folder offers only "view folder". A plan offers "view plan" and "prepare class".
        /// "Close" is always offered. The caller reads the To* flags after the window closes.
        /// </summary>
        public PickUpPlanSucWin(string name, bool isFolder)
        {
            Title = "提取成功";
            Width = 460;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = true;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 20, 0, 0) };
            if (isFolder)
            {
                buttons.Children.Add(Choice("查看文件夹", () => ToResourceCenter = true));
            }
            else
            {
                buttons.Children.Add(Choice("查看教案", () => ToClassPlan = true));
                buttons.Children.Add(Choice("去备课", () => ToPrepareClass = true));
            }
            buttons.Children.Add(Choice("关闭", () => ToClose = true));
            var panel = new StackPanel { Margin = new Thickness(25) };
            panel.Children.Add(new TextBlock { Text = "《" + name + "》已提取成功", FontSize = 18, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(buttons);
            Content = panel;
            // After closing, exactly one flag is true. Closing without a choice, for example from
            // the title bar, sets ToClose.
            Closing += (s, e) => ToClose = ToClose || !(ToPrepareClass || ToClassPlan || ToResourceCenter);
        }

        public bool ToClose { get; private set; }

        public bool ToPrepareClass { get; private set; }

        public bool ToClassPlan { get; private set; }

        public bool ToResourceCenter { get; private set; }

        private Button Choice(string text, System.Action choose)
        {
            var button = new Button { Content = text, Width = 110, Height = 34, Margin = new Thickness(8, 0, 8, 0) };
            button.Click += (s, e) =>
            {
                // The flag is set before Close so the Closing handler sees the choice.
                choose();
                Close();
            };
            return button;
        }
    }
}

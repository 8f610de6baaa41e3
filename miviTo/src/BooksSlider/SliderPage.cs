using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace miviTo.BooksSlider
{
    /// <summary>
    /// 幻灯片集合界面: what the shell shows before anyone signs in (and behind the login panel).
    /// </summary>
    public class SliderPage : UserControl
    {
        public SliderPage()
        {
            // The panel is centred in both directions, so the text stays in the middle when the
            // window is resized.
            Background = new SolidColorBrush(Color.FromRgb(0xf3, 0xf4, 0xf5));
            var panel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new TextBlock { Text = "数字教材客户端", FontSize = 36, Foreground = new SolidColorBrush(Color.FromRgb(0x18, 0xbc, 0xb4)), HorizontalAlignment = HorizontalAlignment.Center });
            panel.Children.Add(new TextBlock { Text = "登录后查看我的教材、我的刊物和我的数据", FontSize = 18, Foreground = Brushes.Gray, Margin = new Thickness(0, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Center });
            Content = panel;
        }
    }
}

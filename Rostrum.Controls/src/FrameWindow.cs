using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Rostrum.Controls
{
    /// <summary>
    /// The window a module (a web page or a view) opens in: a title bar with the module's name on
    /// the left, a title in the centre, and minimise, maximise and close buttons. Its Name is
    /// "FrameWin", by which hosted modules find it.
    /// </summary>
    public class FrameWindow : Window
    {
        private readonly Border titleBar;
        private readonly TextBlock leftTitle = new TextBlock { FontSize = 18, Foreground = Brushes.White, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(16, 0, 0, 0) };
        private readonly TextBlock centerTitle = new TextBlock { FontSize = 18, Foreground = Brushes.White, VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };

        /// <param name="content">The module shown under the title bar.</param>
        /// <param name="title">The window's title, shown on the left of the title bar.</param>
        /// <param name="centerTitle">A title shown in the centre of the title bar.</param>
        public FrameWindow(FrameworkElement content, string title, string centerTitle = "")
        {
            Name = "FrameWin";
            Title = title;
            LeftTitle = title;
            CenterTitle = centerTitle;
            CenterTitleVisible = !string.IsNullOrEmpty(centerTitle);
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.CanResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Width = SystemParameters.WorkArea.Width * 0.8;
            Height = SystemParameters.WorkArea.Height * 0.85;
            Background = Brushes.White;

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(TitleButton("—", (s, e) => WindowState = WindowState.Minimized));
            buttons.Children.Add(TitleButton("□", (s, e) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized));
            buttons.Children.Add(TitleButton("×", (s, e) =>
            {
                IsClickClose = true;
                Close();
            }));
            var bar = new Grid();
            bar.Children.Add(leftTitle);
            bar.Children.Add(this.centerTitle);
            bar.Children.Add(buttons);
            titleBar = new Border { Height = 50, Background = new SolidColorBrush(Color.FromRgb(0x1F, 0x8E, 0xEA)), Child = bar };
            titleBar.MouseLeftButtonDown += (s, e) =>
            {
                if (e.ClickCount == 2)
                    WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                else if (e.LeftButton == MouseButtonState.Pressed)
                    DragMove();
            };
            var root = new DockPanel();
            DockPanel.SetDock(titleBar, Dock.Top);
            root.Children.Add(titleBar);
            if (content != null)
                root.Children.Add(content);
            Content = root;
        }

        /// <summary>
        /// The user closed the window with its close button (not the module, by code).
        /// </summary>
        public bool IsClickClose { get; private set; }

        public string LeftTitle
        {
            get { return leftTitle.Text; }
            set { leftTitle.Text = value; }
        }

        public string CenterTitle
        {
            get { return centerTitle.Text; }
            set { centerTitle.Text = value; }
        }

        public bool CenterTitleVisible
        {
            get { return centerTitle.Visibility == Visibility.Visible; }
            set { centerTitle.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Hides the title bar (true), as a page does in its full-screen mode, or shows it again.
        /// </summary>
        public void HideOrShowTitleBar(bool hide)
        {
            titleBar.Visibility = hide ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Shows the window, and a minimised one at its normal size.
        /// </summary>
        public void ShowRestore()
        {
            Show();
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
        }

        private static Button TitleButton(string text, RoutedEventHandler click)
        {
            var button = new Button
            {
                Content = text,
                Width = 50,
                FontSize = 18,
                Foreground = Brushes.White,
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0)
            };
            button.Click += click;
            return button;
        }
    }
}

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Rostrum.Base;
using Rostrum.Controls;

namespace WindowSwitchPlugin
{
    /// <summary>
    /// The toolbar's window switch: a submenu listing the client's open module windows; picking
    /// one brings it to the front.
    /// </summary>
    public class WindowSwitchCommand : BaseImageRadioButtonCommand
    {
        private const double ItemHeight = 50;
        private readonly DlgShowSubMenu showMenu;

        public WindowSwitchCommand(DlgShowSubMenu showMenu)
        {
            this.showMenu = showMenu;
        }

        public override void Execute(object parameter)
        {
            // Minimized windows are hidden yet still count as open, so they appear in the list and
            // can be restored from it.
            var windows = Application.Current.Windows.OfType<FrameWindow>().Where(w => w.IsVisible || w.WindowState == WindowState.Minimized).ToList();
            var list = new StackPanel { Width = 220, Background = new SolidColorBrush(Color.FromArgb(0xE6, 0x33, 0x33, 0x33)) };
            foreach (FrameWindow window in windows)
            {
                var item = new Button
                {
                    Content = window.Title,
                    Height = ItemHeight,
                    FontSize = 16,
                    Foreground = Brushes.White,
                    Background = Brushes.Transparent,
                    BorderThickness = new Thickness(0)
                };
                // The popup is closed only when showMenu has hosted the list in a Popup; any other
                // parent leaves the menu as it is.
                item.Click += (s, e) =>
                {
                    (list.Parent as Popup)?.SetCurrentValue(Popup.IsOpenProperty, false);
                    window.ShowRestore();
                    window.Activate();
                };
                list.Children.Add(item);
            }
            if (windows.Count == 0)
                list.Children.Add(new TextBlock { Text = "没有打开的窗口", Height = ItemHeight, FontSize = 16, Foreground = Brushes.White, Padding = new Thickness(15) });
            // One row is always reserved, e.g. 3 windows give 150 and no windows give 50 for the
            // placeholder text.
            list.Height = Math.Max(windows.Count, 1) * ItemHeight;
            showMenu?.Invoke(true, list);
        }
    }
}

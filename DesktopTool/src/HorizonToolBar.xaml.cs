/*
 * Runs a horizontal tool strip window docked at the bottom of the work area. The window can be
 * collapsed to a thin strip, dragged sideways, and opens a popup submenu centred under the checked
 * tool. On load it sizes itself, registers MessageHub handlers that other code uses to hide, show,
 * collapse or check items, and hooks WndProc. WndProc puts the window back on top whenever the
 * application is deactivated. Horizontal dragging uses Win32 cursor positions: PreviewMouseDown
 * records the start, MouseMove shifts Left only while the Mouse tool is checked, and
 * PreviewMouseUp resets the state. LocationChanged undoes any move that pushes ToggleH off the
 * work area.
 */
using MyMessageHub;
using Rostrum.Controls;
using Rostrum.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace DesktopTool
{
    /// <summary>
    /// HorizonToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class HorizonToolBar : Window
    {
        /// <summary>
        /// SetWindowPos flags: keep the current size, keep the current position, and do not block
        /// on the other window's thread.
        /// </summary>
        const int SWP_NOSIZE = 0x0001;
        const int SWP_NOMOVE = 0x0002;
        const int SWP_ASYNCWINDOWPOS = 0x4000;

        NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        HorizonToolBarViewModel CurViewModel = new HorizonToolBarViewModel();
        VirtualWhiteboard.Model.Control.PenColorAndSizeSetControl penColorAndSize = new VirtualWhiteboard.Model.Control.PenColorAndSizeSetControl();
        VirtualWhiteboard.Model.Control.EraserSizeControl eraserSizeControl = new VirtualWhiteboard.Model.Control.EraserSizeControl();
        /// <summary>
        /// Native handle of this window, captured in ToolBar_Loaded for SetWindowPos.
        /// </summary>
        IntPtr hwd_toolBarH;

        public HorizonToolBar()
        {
            InitializeComponent();
            this.DataContext = CurViewModel;
        }

        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Height is 9% of the work area and width is about 8.25 times the height. For example,
            // a 1040-pixel work area gives a height of 93.6 and a width of about 772.2.
            this.Height = SystemParameters.WorkArea.Height * 0.09;
            this.Width = this.Height / 0.121212;
            this.Left = SystemParameters.PrimaryScreenWidth / 2d - this.ActualWidth / 2;
            this.Top = SystemParameters.WorkArea.Height - this.Height;
            // Handlers are registered by message name; other code triggers them through MessageHub
            // with string keys.
            MessageHub.Register("HideToolBarOpisityH", HideToolBarOpisity);
            MessageHub.Register("ShowToolBarOpisityH", ShowToolBarOpisity);
            MessageHub.Register("HideToolBar", HideToolbar);
            MessageHub.Register("ShowToolBarH", ShowToolbarH);
            MessageHub.Register(nameof(SetHToolBarChecked), SetHToolBarChecked);
            MessageHub.Register(nameof(SetTopmost), SetTopmost);
            MessageHub.Register("FocusH", (object[] o) =>
            {
                this.Focus();
                return true;
            });
            MessageHub.Register("CloseSubMenuH", (object[] o) =>
            {
                this.SubMenu.IsOpen = false;
                Console.WriteLine("CloseSubMenu!!!");
                return true;
            });
            // Called with no arguments, this checks the Mouse item and returns to the desktop
            // view.
            SetHToolBarChecked();

            VirtualWhiteboard.WBDataContext.helperMethod.HideAltTab(this);

            if (PresentationSource.FromVisual(this) is HwndSource src)
            {
                src.AddHook(new HwndSourceHook(WndProc));
            }
            hwd_toolBarH = CommonHelper.GetCurrenthWnd(this);
            // Caches the Mouse item because Window_MouseLeftButtonMove allows dragging only while
            // it is checked.
            foreach (var f in ToolBar.Items)
            {
                if ((f as FunctionModel).Tag == "Mouse")
                {
                    mouseModel = f as FunctionModel;
                }
            }
            SetListBoxWidth();
        }

        /// <summary>
        /// Adds up the item container widths plus 30, then gives the total to the view model.
        /// ContainerFromItem returns a container only after items are generated, so this depends on
        /// being called after layout, as it is from ToolBar_Loaded.
        /// </summary>
        private void SetListBoxWidth()
        {
            double width = 0;
            foreach (var item in ToolBar.Items)
            {
                ListBoxItem listItem = (ListBoxItem)ToolBar.ItemContainerGenerator.ContainerFromItem(item);
                width += listItem.ActualWidth;
            }
            width += 30;
            CurViewModel.ContentWidth = width;
        }

        /// <summary>
        /// Time of the last re-topmost call; it throttles WndProc.
        /// </summary>
        DateTime lastCheckTime_Custom = DateTime.MinValue;
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            // A WM_ACTIVATEAPP message with wParam 0 means this application is being deactivated.
            if (msg == Constant.WM_ACTIVATEAPP)
            {
                if (((int)wParam) == 0)
                {
                    // Re-asserts the window at most once every 2 seconds. The -1 passed to
                    // SetWindowPos is HWND_TOPMOST, and the flags keep position and size.
                    if (DateTime.Now.Subtract(lastCheckTime_Custom) > new TimeSpan(0, 0, 2))
                    {
                        lastCheckTime_Custom = DateTime.Now;
                        Win32Helper.SetWindowPos(hwd_toolBarH, -1, 0, 0, 0, 0, SWP_ASYNCWINDOWPOS | SWP_NOMOVE | SWP_NOSIZE);
                    }
                }
            }
            // handled is left false, so WPF still processes every message.
            return IntPtr.Zero;
        }

        private void ToolBar_MouseEnter(object sender, MouseEventArgs e)
        {
            CurViewModel.Init();
        }

        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            // The collapsed strip is 26% of the window height, and the window moves down so only
            // that strip stays above the work-area bottom. For example, a height of 93.6 leaves
            // 24.3, giving Top = 1040 - 24.3 = 1015.7.
            Double toolHeight = this.Height * 0.26;
            GridToolBar.Visibility = (GridToolBar.Visibility == Visibility.Visible) ? Visibility.Hidden : Visibility.Visible;
            this.Top = (GridToolBar.Visibility == Visibility.Visible) ? SystemParameters.WorkArea.Height - this.Height : SystemParameters.WorkArea.Height - toolHeight;
        }

        private void SubMenu_Opened(object sender, EventArgs e)
        {
            foreach (var f in ToolBar.Items)
            {
                if ((f as FunctionModel).ItemChecked && (f as FunctionModel).HasSubMenu)
                {
                    // Items are treated as equal-width slots, and the popup is centred under the
                    // slot of the checked item. For example, a width of 810, padding 10 and 8
                    // items give slots of 100. At index 3 with a 120-wide submenu the offset is
                    // 300 + 50 - 60 = 290.
                    double toolwidth = (ToolBar.ActualWidth - ToolBar.Padding.Left) / ToolBar.Items.Count * ToolBar.Items.IndexOf(f);
                    double breadth = (ToolBar.ActualWidth - ToolBar.Padding.Left) / ToolBar.Items.Count / 2;
                    SubMenu.HorizontalOffset = toolwidth + breadth - CurViewModel.SubMenuElement.Width / 2;
                    (f as FunctionModel).ItemEnabled = false;
                    (f as FunctionModel).IsCurrentItem = true;
                }
            }
            // The view model's SubMenuElement is attached on every open and detached again in
            // SubMenu_Closed.
            SubMenu.Child = CurViewModel.SubMenuElement;
        }
        private void SubMenu_Closed(object sender, EventArgs e)
        {
            SubMenu.Child = null;
            foreach (var f in ToolBar.Items)
            {
                if ((f as FunctionModel).ItemChecked || !(f as FunctionModel).ItemEnabled)
                {
                    // Only the item flagged IsCurrentItem in SubMenu_Opened gets its enabled state
                    // back.
                    if ((f as FunctionModel).HasSubMenu && (f as FunctionModel).IsCurrentItem)
                    {
                        (f as FunctionModel).ItemEnabled = true;
                        (f as FunctionModel).IsCurrentItem = false;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the whole window, unlike HideToolbar, which only collapses it to the strip.
        /// </summary>
        private bool HideToolBarOpisity(params object[] i)
        {
            this.Visibility = Visibility.Hidden;
            return true;
        }

        private bool ShowToolBarOpisity(params object[] i)
        {
            this.Visibility = Visibility.Visible;
            return true;
        }

        /// <summary>
        /// Collapses the window to the strip in the same way as ImageButton_Click, but in one fixed
        /// direction. It also checks ToggleH and closes the submenu.
        /// </summary>
        private bool HideToolbar(params object[] i)
        {
            Double toolHeight = this.Height * 0.26;
            GridToolBar.Visibility = Visibility.Hidden;
            this.Top = SystemParameters.WorkArea.Height - toolHeight;
            ToggleH.IsChecked = true;
            this.SubMenu.IsOpen = false;
            return true;
        }
        private bool ShowToolbarH(params object[] i)
        {
            GridToolBar.Visibility = Visibility.Visible;
            this.Top = SystemParameters.WorkArea.Height - this.Height;
            ToggleH.IsChecked = false;
            this.SubMenu.IsOpen = false;
            return true;
        }

        /// <summary>
        /// The first argument names a tool. The first item with the matching tag is updated, then
        /// the method returns. "Focusing" unchecks the Focus item. "Eraser" applies only in
        /// EraseByPoint mode, and "WBSwitch" only when the selected board is "Whiteboard". Unknown
        /// names or no match change nothing, and every path returns true.
        /// </summary>
        private bool SetHToolBarChecked(params object[] i)
        {
            if (i.Length > 0)
            {
                switch (i[0].ToString())
                {
                    case "Pen":
                        foreach (var f in ToolBar.Items)
                        {
                            if ((f as FunctionModel).Tag == "Pen")
                            {
                                (f as FunctionModel).ItemChecked = true;
                                return true;
                            }
                        }
                        break;
                    case "Mouse":
                        foreach (var f in ToolBar.Items)
                        {
                            if ((f as FunctionModel).Tag == "Mouse")
                            {
                                (f as FunctionModel).ItemChecked = true;
                                return true;
                            }
                        }
                        break;
                    case "Focusing":
                        foreach (var f in ToolBar.Items)
                        {
                            if ((f as FunctionModel).Tag == "Focus")
                            {
                                (f as FunctionModel).ItemChecked = false;
                                return true;
                            }
                        }
                        break;
                    case "Eraser":
                        foreach (var f in ToolBar.Items)
                        {
                            if (VirtualWhiteboard.WBDataContext.viewModel.BWEditingMode == System.Windows.Controls.InkCanvasEditingMode.EraseByPoint && (f as FunctionModel).Tag == "Eraser")
                            {
                                (f as FunctionModel).ItemChecked = true;
                                return true;
                            }
                        }
                        break;
                    case "WBSwitch":
                        foreach (var f in ToolBar.Items)
                        {
                            if (VirtualWhiteboard.WBDataContext.viewModel.secletBoard == "Whiteboard" && (f as FunctionModel).Tag == "Mouse")
                            {
                                (f as FunctionModel).ItemChecked = true;
                                return true;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                foreach (var f in ToolBar.Items)
                {
                    if ((f as FunctionModel).Tag == "Mouse")
                    {
                        (f as FunctionModel).ItemChecked = true;
                        VirtualWhiteboard.WBDataContext.helperMethod.GoBackDesktop();
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// i[0] must be a bool. False collapses the toolbar and disables ToggleH so it cannot be
        /// expanded again.
        /// </summary>
        private bool SetTopmost(params object[] i)
        {
            if (!(bool)i[0])
            {
                HideToolbar();
                ToggleH.IsEnabled = false;
                return true;
            }
            ToggleH.IsEnabled = true;
            // Setting Topmost to false first makes the following true an actual change, so the
            // topmost state is applied again even if it was already true.
            this.Topmost = false;
            this.Topmost = true;
            return true;
        }

        private void Window_MouseLeftButtonMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    // A drag step needs the Mouse tool checked, a press recorded (initialPointX.X
                    // > 0, which is reset to 0 on mouse-up) and more than 5 pixels of horizontal
                    // movement.
                    if (mouseModel.ItemChecked && initialPointX.X > 0 && Win32Helper.GetCursorPos(ref currentPointX) && Math.Abs(currentPointX.X - initialPointX.X) > 5)
                    {
                        // The cursor delta is in device pixels and is divided by DPIRatio to get
                        // WPF units; for example, 30 pixels at a ratio of 1.5 moves the window by
                        // 20. The new cursor position then becomes the baseline.
                        this.Left += (currentPointX.X - initialPointX.X) / Rostrum.BusinessContext.GraphicContext.DPIRatio;
                        Win32Helper.GetCursorPos(ref initialPointX);
                        if (inMoveState == false)
                        {
                            inMoveState = true;
                        }
                        (e.Source as IInputElement).CaptureMouse();
                    }
                }
                catch (InvalidOperationException)
                {

                }
            }
        }
        /// <summary>
        /// Last Left value that kept ToggleH within the work area; it starts at 0.
        /// </summary>
        double lastPositionH;
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // PointToScreen throws when the element is not connected to a presentation source, so
            // the check is skipped until ToggleH is shown.
            if (PresentationSource.FromVisual(this.ToggleH) != null)
            {
                if (this.ToggleH.PointToScreen(new Point(0, 0)).X / Rostrum.BusinessContext.GraphicContext.DPIRatio < 0
                    || this.ToggleH.PointToScreen(new Point(0, 0)).X / Rostrum.BusinessContext.GraphicContext.DPIRatio > SystemParameters.WorkArea.Width - this.ToggleH.ActualWidth / Rostrum.BusinessContext.GraphicContext.DPIRatio)
                {
                    // ToggleH's left edge has left the work area, so the move is undone.
                    this.Left = lastPositionH;
                }
                else
                {
                    lastPositionH = this.Left;
                }
            }
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            SubMenu.IsOpen = false;
            // Records the press position that starts a possible drag.
            Win32Helper.GetCursorPos(ref initialPointX);
        }

        private void Window_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Zeroing X disables further drag steps until the next press.
            initialPointX = new POINT()
            {
                X = 0,
                Y = 0
            };
            if (inMoveState)
            {
                inMoveState = false;
                // After a drag, marking the release as handled keeps it from reaching the items as
                // a click.
                e.Handled = true;
                (e.Source as IInputElement).ReleaseMouseCapture();
            }
            // Runs on every mouse-up, whether or not a drag happened.
            VirtualWhiteboard.WBDataContext.helperMethod.MouseUPForDesktopTool();
        }

        POINT initialPointX = new POINT();
        POINT currentPointX = new POINT();
        RECT rect = new RECT();
        /// <summary>
        /// Set on the first drag step of a press and cleared on mouse-up, which also releases the
        /// mouse capture.
        /// </summary>
        bool inMoveState = false;
        FunctionModel mouseModel;
    }
}

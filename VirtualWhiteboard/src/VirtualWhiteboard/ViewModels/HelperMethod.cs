/*
 * Coordinates the whiteboard's "focusing" screen-capture flow and the switching of drawing tools
 * between three shared windows: the whiteboard, the background board and a full-screen capture
 * window. FocusingMethod lowers the toolbars' topmost state, then after a short delay
 * FocusingFinish starts ScreenCaputre on the UI thread. The capture's result event routes the
 * bitmap by its Operation: a full-screen window, a saved file, an image on the background board,
 * or an image on the whiteboard. WBDataContext.viewModel.SecletBoard holds the active board
 * ("Whiteboard", "BackGroundboard" or "MaxScreen") and every tool method, Undo and the mouse-up
 * router branch on it. A process-wide low-level keyboard hook can also be installed to swallow
 * certain system key combinations.
 */
using DigiBook.Entity.DataTrack;
using RisCaptureLib;
using MyMessageHub;
using Rostrum.Util;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using VirtualWhiteboard.View;
using Application = System.Windows.Application;
using BmpBitmapEncoder = System.Windows.Media.Imaging.BmpBitmapEncoder;
using Brush = System.Windows.Media.Brush;
using Clipboard = System.Windows.Clipboard;
using Image = System.Windows.Controls.Image;
using Panel = System.Windows.Controls.Panel;
using PngBitmapEncoder = System.Windows.Media.Imaging.PngBitmapEncoder;
using Point = System.Windows.Point;
using Selector = System.Windows.Controls.Primitives.Selector;
using Size = System.Windows.Size;
using Stretch = System.Windows.Media.Stretch;

namespace VirtualWhiteboard.ViewModels
{
    public class HelperMethod
    {
        /// <summary>
        /// The three window fields are static, so they are created once when the class is first
        /// used and are shared by every HelperMethod instance; OpenWhiteboard and
        /// OpenBackGroundWindow replace them with new windows once the old ones are no longer
        /// loaded.
        /// </summary>
        public static VirtualWhiteboardWindow VirtualWBmainWindow = new VirtualWhiteboardWindow();
        public static BackGroundWindow BackGroundWindow = new BackGroundWindow();
        public static CloudWhiteboardWindow cloudWhiteboardWindow = new CloudWhiteboardWindow();
        /// <summary>
        /// Stays null until a capture with the "Max" operation creates it, so every use elsewhere
        /// checks it for null first.
        /// </summary>
        public static MaxScreenWindowV maxScreenWindow;   
        /// <summary>
        /// Holds the last bitmap from a "Max" capture; it becomes the full-screen window's
        /// background brush.
        /// </summary>
        private BitmapSource Bmp;
        /// <summary>
        /// 屏幕截图获取
        /// </summary>
 
         private readonly ScreenCaputre screenCaputre = new ScreenCaputre();
        /// <summary>
        /// Size handed to the next capture; it starts at 600 by 400 and is replaced only by a "Max"
        /// capture, e.g. a 1920 by 1080 capture makes the next capture start at 1920 by 1080.
        /// </summary>
        private Size? lastSize = new Size(600, 400);
        /// <summary>
        /// 聚焦完成回调函数
        /// </summary>
        private FocusingCallBack focusingCallBack;
        /// <summary>
        /// Remembers which board was active before ScreenMax switched to "MaxScreen", so
        /// MaxScreenWindow_Closed can restore it.
        /// </summary>
        public string SecletBoardL = string.Empty;
        public StrokeCollection Strokes = new StrokeCollection();

        /// <summary>
        /// Signature of focusingCallBack; the constructor points it at FocusingFinish, which
        /// ignores its arguments.
        /// </summary>
        public delegate void FocusingCallBack(params object[] paramObjs);

        // 定义Windows消息代码---键盘
        public const int WH_KEYBOARD_LL = 13;

        /// <summary>
        /// Handle returned by SetWindowsHookEx; 0 means no hook is installed, which is what
        /// Hook_Start and Hook_Clear test before acting.
        /// </summary>
        static int hHook = 0;

        /// <summary>
        /// 键盘低级Hook标识，用于注销时使用
        /// </summary>
        private static HookProc KeyBoardHookProcedure;

        /// <summary>
        /// 这些用于组装Windows钩子的Win32 API
        /// </summary>
        //设置钩子
        [DllImport("user32.dll", EntryPoint = "SetWindowsHookEx")]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        //卸装钩子
        [DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        //继续下一个钩子
        [DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
        public static extern int CallNextHookEx(int idHook, int nCode, Int32 wParam, IntPtr lParam);

        //取得当前线程编号（线程钩子需要用到）
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        public static extern int GetCurrentThreadId();


        //获取模块句柄
        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandle")]
        public static extern IntPtr GetModuleHandle(string name);




        /// <summary>
        /// Wires the capture events and registers handlers under the message names "Close",
        /// "HideWB" and "Undo", so other parts can reach them through MessageHub without a
        /// reference to this object.
        /// </summary>
        public HelperMethod()
        {
            screenCaputre.ScreenCaputred += OnScreenCaputred;
            screenCaputre.ScreenCaputreCancelled += OnScreenCaputreCancelled;
            MessageHub.Register("Close", Close);
            MessageHub.Register("HideWB", HideWB);
            MessageHub.Register("Undo", Undo);
            focusingCallBack = FocusingFinish;

        }
        /// <summary>
        /// 屏幕截图取消了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnScreenCaputreCancelled(object sender, EventArgs e)
        {

            // Any exception while restoring the toolbar state is swallowed, so a cancelled capture
            // never throws back into the capture component.
            try
            {
                // Restores the UI after a cancelled capture: the toolbar's checked button is
                // chosen to match the board and editing mode that were active, and both toolbars
                // are made topmost again.
                MessageHub.Execute("SetHToolBarChecked", "Focusing");
                MessageHub.Execute("ShowToolBarH");//显示工具栏
                MessageHub.Execute("ShowToolBarV");//显示工具栏
                // On the background board a cancel always falls back to mouse mode, while on the
                // whiteboard the pen, eraser or mouse button is re-checked from BWEditingMode so
                // the toolbar matches the canvas.
                if (WBDataContext.viewModel.SecletBoard == "BackGroundboard")
                {
                    MessageHub.Execute("SetHToolBarChecked", "Mouse");
                    Selcet_Mouse();
                }
                else if (WBDataContext.viewModel.SecletBoard == "Whiteboard")
                {
                    if (WBDataContext.viewModel.BWEditingMode == InkCanvasEditingMode.Ink)
                    {
                        MessageHub.Execute("SetHToolBarChecked", "Pen");
                    }
                    else if (WBDataContext.viewModel.BWEditingMode == InkCanvasEditingMode.EraseByPoint)
                    {
                        MessageHub.Execute("SetHToolBarChecked", "Eraser");
                    }
                    else
                    {
                        MessageHub.Execute("SetHToolBarChecked", "Mouse");
                    }
                    VirtualWBmainWindow.Activate();
                }

                MessageHub.Execute("SetTopmost", true);
                MessageHub.Execute("SetTopmostV", true);
                WBDataContext.IsFocusing = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 屏幕截图成功了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnScreenCaputred(object sender, ScreenCaputredEventArgs e)
        {
            try
            {
                // A capture with zero width or height is ignored entirely, so nothing is shown,
                // saved or inserted.
                if (e.Bmp.Width > 0 && e.Bmp.Height > 0)
                {
                    // "Max" opens a new full-screen window whose background is the captured
                    // bitmap, switches the active board to "MaxScreen" through ScreenMax and
                    // remembers the bitmap size for the next capture.
                    if (e.Operation.Equals("Max"))
                    {
                        lastSize = new Size(e.Bmp.Width, e.Bmp.Height);
                        Bmp = e.Bmp;
                        // IsFocusingMax is cleared while the window is built and set again after
                        // it is shown; OpenBackGroundWindow reads this flag to decide whether the
                        // vertical toolbar stays topmost.
                        WBDataContext.viewModel.IsFocusingMax = false;
                        maxScreenWindow = new MaxScreenWindowV();
                        ImageBrush imageBrush = new ImageBrush();
                        imageBrush.ImageSource = Bmp;
                        maxScreenWindow.MaxHeight = SystemParameters.PrimaryScreenHeight;
                        maxScreenWindow.MaxWidth = SystemParameters.PrimaryScreenWidth;
                        maxScreenWindow.Background = imageBrush;
                        maxScreenWindow.WindowState = WindowState.Maximized;
                        maxScreenWindow.Topmost = true;
                        maxScreenWindow.Show();
                        ScreenMax();//开启全屏的截屏
                        MessageHub.Execute("SetTopmost", true);
                        MessageHub.Execute("SetTopmostV", false);
                        WBDataContext.viewModel.IsFocusingMax = true;
                        // The Closed handler restores the previous board and topmost state; the
                        // Activated handler keeps the horizontal toolbar above the full-screen
                        // window whenever it regains focus.
                        maxScreenWindow.Closed += MaxScreenWindow_Closed;
                        maxScreenWindow.Activated += MaxScreenWindow_Activated;
                        MessageHub.Execute("SetHToolBarChecked", "Mouse");
                        MessageHub.Execute("SetHToolBarChecked", "Focusing");
                        MessageHub.Execute("ShowToolBarH");//显示工具栏
                        Selcet_Mouse();//鼠标模式
                    }
                    else if (e.Operation.Equals("Save"))
                    {
                        FocusingSave(e.Bmp);
                    }
                    else if (e.Operation.Equals("Bookmark"))
                    {
                        WBDataContext.IsFocusing = true;
                        if (WBDataContext.viewModel.SecletBoard == "Whiteboard")
                        {
                            MessageHub.Execute("OpenBackGroundCanvas");
                        }
                        OpenBackGroundWindow();
                        // The image is wrapped in a ContentControl sized to the bitmap; the Image
                        // itself is not hit-testable, so clicks reach the ContentControl and its
                        // selection handler.
                        ContentControl contentControl = new ContentControl();
                        Image myimg = new Image();
                        myimg.Stretch = Stretch.Fill;
                        myimg.IsHitTestVisible = false;
                        myimg.Source = e.Bmp;
                        contentControl.Content = myimg;
                        contentControl.Width = e.Bmp.Width;
                        contentControl.Height = e.Bmp.Height;
                        // maxZindex is captured by the click handler below, so the highest z-index
                        // found here and in later clicks persists between clicks.
                        int maxZindex = 0;
                        // On click, every Control on the canvas is deselected, a bool Tag is reset
                        // to false, and the clicked control is marked selected with Tag true and
                        // lifted above the highest z-index seen.
                        contentControl.PreviewMouseLeftButtonDown += (se, ea) =>
                        {
                            foreach (var item in BackGroundWindow.ImageCanvas.Children)
                            {
                                Control it = item as Control;
                                if (it != null)
                                {
                                    Selector.SetIsSelected(it, false);
                                    if ((it.Tag is bool))
                                        it.Tag = false;
                                }
                                if (Panel.GetZIndex(it) > maxZindex)
                                {
                                    maxZindex = Panel.GetZIndex(it);
                                }
                            }
                            Selector.SetIsSelected(se as Control, true);
                            (se as Control).Tag = true;
                            Panel.SetZIndex(contentControl, maxZindex + 1);
                        };
                        // Finds the current highest z-index before adding, e.g. children at 0 and
                        // 2 give maxZindex 2, so the new image gets 3.
                        foreach (var it in BackGroundWindow.ImageCanvas.Children)
                        {
                            Control item = it as Control;
                            if (Panel.GetZIndex(item) > maxZindex)
                            {
                                maxZindex = Panel.GetZIndex(item);
                            }
                        }
                        // The image starts at 241,35; a bitmap wider than 800 moves to left 0 and
                        // one taller than 500 moves to top 0, e.g. a 900 by 300 capture lands at
                        // 0,35.
                        Canvas.SetLeft(contentControl, 241);
                        Canvas.SetTop(contentControl, 35);
                        BackGroundWindow.ImageCanvas.Children.Add(contentControl);
                        Panel.SetZIndex(contentControl, maxZindex + 1);
                        if (e.Bmp.Width > 800)
                        {
                            Canvas.SetLeft(contentControl, 0);
                        }
                        if (e.Bmp.Height > 500)
                        {
                            Canvas.SetTop(contentControl, 0);
                        }
                        MessageHub.Execute("SetHToolBarChecked", "Mouse");
                        MessageHub.Execute("SetHToolBarChecked", "Focusing");
                        MessageHub.Execute("ShowToolBarH");//显示工具栏
                        MessageHub.Execute("ShowToolBarV");//显示工具栏
                        Selcet_Mouse();//鼠标模式
                        // GoBackDesktop runs after OpenBackGroundWindow, making the background
                        // window topmost in non-editing mode with the active board left as
                        // "BackGroundboard".
                        GoBackDesktop();
                        BackGroundWindow.Show();
                        // Deselects all other items and selects the new one; this pass also sees
                        // the new control, so with existing z-indexes 0 and 2 it ends by setting
                        // the new image to 4.
                        foreach (var it in BackGroundWindow.ImageCanvas.Children)
                        {
                            Control item = it as Control;
                            if (item != null)
                            {
                                Selector.SetIsSelected(item, false);
                                if ((item.Tag is bool))
                                    item.Tag = false;
                            }
                            if (Panel.GetZIndex(item) > maxZindex)
                            {
                                maxZindex = Panel.GetZIndex(item);
                            }
                        }
                        Selector.SetIsSelected(contentControl, true);
                        contentControl.Tag = true;
                        Panel.SetZIndex(contentControl, maxZindex + 1);
                    }
                    else
                    {
                        WBDataContext.IsFocusing = true;
                        OpenWhiteboard();
                        ContentControl contentControl = new ContentControl();
                        Image myimg = new Image();
                        myimg.Stretch = Stretch.Fill;
                        myimg.IsHitTestVisible = false;
                        myimg.Source = e.Bmp;
                        contentControl.Content = myimg;
                        contentControl.Width = e.Bmp.Width;
                        contentControl.Height = e.Bmp.Height;
                        contentControl.PreviewMouseLeftButtonDown += (se, ea) =>
                        {
                            foreach (var item in VirtualWBmainWindow.ImageCanvas.Children)
                            {
                                Control it = item as Control;
                                if (it != null)
                                {
                                    Selector.SetIsSelected(it, false);
                                    if ((it.Tag is bool))
                                        it.Tag = false;
                                }
                            }
                            Selector.SetIsSelected(se as Control, true);
                            (se as Control).Tag = true;
                        };
                        // Same placement as on the background board: 241,35 by default, with left
                        // or top set to 0 for bitmaps wider than 800 or taller than 500.
                        Canvas.SetLeft(contentControl, 241);
                        Canvas.SetTop(contentControl, 35);
                        VirtualWBmainWindow.ImageCanvas.Children.Add(contentControl);
                        if (e.Bmp.Width > 800)
                        {
                            Canvas.SetLeft(contentControl, 0);
                        }
                        if (e.Bmp.Height > 500)
                        {
                            Canvas.SetTop(contentControl, 0);
                        }
                        VirtualWBmainWindow.Show();
                        MessageHub.Execute("SetHToolBarChecked", "Mouse");
                        MessageHub.Execute("SetHToolBarChecked", "Focusing");
                        MessageHub.Execute("ShowToolBarH");//显示工具栏
                        MessageHub.Execute("ShowToolBarV");//显示工具栏
                        Selcet_Mouse();//鼠标模式
                        // Records a tracking event for inserting a capture into the whiteboard,
                        // keyed by the current time to hundredths of a second.
                        DigiBook.DataTrack.TrackService.SingleTon.TrackDataOnce(new RecFoucInsertBlackboard(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                    }
                }
            }
            catch (Exception EX)
            {
            }
        }
        /// <summary>
        /// 返回桌面按钮
        /// </summary>
        private static void BackDesktop()
        {
            // Toggles the desktop through the Shell.Application COM object by late-bound
            // reflection, then asks for the background canvas to open; any failure is swallowed.
            try
            {
                var shell = Type.GetTypeFromProgID("Shell.Application");
                var shellInstance = Activator.CreateInstance(shell);
                shell.InvokeMember("ToggleDesktop", BindingFlags.InvokeMethod, null, shellInstance, null);
                MessageHub.Execute("OpenBackGroundCanvas");
            }
            catch (Exception ex)
            {
            }
        }
        private void MaxScreenWindow_Activated(object sender, EventArgs e)
        {
            // Keeps the horizontal toolbar topmost each time the full-screen window is activated.
            MessageHub.Execute("SetTopmost", true);
        }

        private void MaxScreenWindow_Closed(object sender, EventArgs e)
        {
            // Undoes ScreenMax: the active board returns to the one saved in SecletBoardL, the
            // toolbars lose topmost and interactive tools are enabled again.
            WBDataContext.viewModel.IsFocusingMax = false;
            WBDataContext.viewModel.SecletBoard = SecletBoardL;
            MessageHub.Execute("SetTopmost", false);
            MessageHub.Execute("SetTopmostV", false);
            MessageHub.Execute("EnableInteractiveTool");//启用鼠标
        }
        /// <summary>
        /// 全屏下的各种按钮
        /// </summary>
        private void ScreenMax()
        {
            // Saves the current board before switching to "MaxScreen" and disabling interactive
            // tools; MaxScreenWindow_Closed relies on this saved value.
            SecletBoardL = WBDataContext.viewModel.SecletBoard;
            WBDataContext.viewModel.SecletBoard = "MaxScreen";
            MessageHub.Execute("UnEnableInteractiveTool");
        }

        /// <summary>
        /// 启动流程
        /// </summary>
        public void FocusingMethod()
        {
            // Starts a capture: toolbars lose topmost, the active board drops to mouse mode, a
            // tracking event is logged, and after a 300 ms delay on a thread-pool thread
            // focusingCallBack runs FocusingFinish.
            MessageHub.Execute("SetTopmost", false);
            MessageHub.Execute("SetTopmostV", false);
            MessageHub.Execute("SetHToolBarChecked", "Mouse");
            Selcet_Mouse();
            DigiBook.DataTrack.TrackService.SingleTon.TrackDataOnce(new RecFocusing(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
            Task.Run(async () =>
            {
                await Task.Delay(300);
                focusingCallBack();
            });
        }

        public void FocusingFinish(params object[] paramObjs)
        {
            // The callback arrives on a thread-pool thread, so the window and capture calls are
            // marshalled onto the UI thread with Dispatcher.Invoke.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MessageHub.Execute("SetTopmost", false);
                MessageHub.Execute("SetTopmostV", false);
                // Starts the capture with the remembered lastSize; the result arrives later
                // through OnScreenCaputred or OnScreenCaputreCancelled.
                screenCaputre.StartCaputre(3000, lastSize);
            }));
        }

        public void OpenWhiteboard()
        {
            // A WPF window cannot be shown again once closed, so a window that is not loaded is
            // replaced by a new one and reset to pen mode with an elliptical eraser of
            // ViewModel.size on each side.
            if (!VirtualWBmainWindow.IsLoaded || VirtualWBmainWindow == null)
            {
                VirtualWBmainWindow = new VirtualWhiteboardWindow();
                MessageHub.Execute("SetHToolBarChecked", "Pen");
                WBDataContext.viewModel.BWEditingMode = InkCanvasEditingMode.Ink;
                WBDataContext.viewModel.BWEraserShape = new System.Windows.Ink.EllipseStylusShape(ViewModel.size, ViewModel.size);
                WBDataContext.viewModel.BWIsHitTest = true;
            }
            else
            {
                // For an existing window only the toolbar's checked button is synced: pen if
                // inking or pen mouse mode, eraser if erasing by point, otherwise mouse.
                if (WBDataContext.viewModel.BWEditingMode == InkCanvasEditingMode.Ink || WBDataContext.viewModel.BWMouseMode == DrawMode.Pen)
                {
                    MessageHub.Execute("SetHToolBarChecked", "Pen");
                }
                else if (WBDataContext.viewModel.BWEditingMode == InkCanvasEditingMode.EraseByPoint)
                {
                    MessageHub.Execute("SetHToolBarChecked", "Eraser");
                }
                else
                {
                    MessageHub.Execute("SetHToolBarChecked", "Mouse");
                }
            }
            // The background window gives up topmost so the whiteboard can sit above it.
            if (BackGroundWindow != null)
            {
                BackGroundWindow.Topmost = false;
            }
            // Showing, activating, making topmost and maximizing reveal a window that HideWB only
            // hid, as well as a newly created one.
            VirtualWBmainWindow.Visibility = Visibility.Visible;
            VirtualWBmainWindow.ShowInTaskbar = true;
            VirtualWBmainWindow.Activate();
            VirtualWBmainWindow.Show();
            VirtualWBmainWindow.Topmost = true;
            VirtualWBmainWindow.WindowState = WindowState.Maximized;
            WBDataContext.viewModel.SecletBoard = "Whiteboard";
            MessageHub.Execute("SetTopmost", true);
            MessageHub.Execute("SetTopmostV", true);

            // Opening the whiteboard closes the cloud whiteboard window.
            if (cloudWhiteboardWindow != null)
            {
                cloudWhiteboardWindow.Close();
            }
        }

        /// <summary>
        /// Recreates the background window if it is missing or no longer loaded; for a new window
        /// the vertical toolbar stays topmost only when no full-screen capture window is active.
        /// </summary>
        public void OpenBackGroundWindow()
        {
            if (BackGroundWindow == null || !BackGroundWindow.IsLoaded)
            {
                BackGroundWindow = new BackGroundWindow();
                BackGroundWindow.Show();
                BackGroundWindow.WindowState = WindowState.Maximized;
                MessageHub.Execute("SetTopmost", true);
                if (!WBDataContext.viewModel.IsFocusingMax)
                {
                    MessageHub.Execute("SetTopmostV", true);
                }
                else
                {
                    MessageHub.Execute("SetTopmostV", false);
                }
            }
            else
            {
                // An existing window is re-shown, made topmost and maximized, and both toolbars
                // are made topmost regardless of IsFocusingMax.
                BackGroundWindow.Show();
                BackGroundWindow.Topmost = true;
                BackGroundWindow.WindowState = WindowState.Maximized;
                MessageHub.Execute("SetTopmostV", true);
                MessageHub.Execute("SetTopmost", true);
            }
            // Whichever path ran, the background board becomes the active board.
            WBDataContext.viewModel.SecletBoard = "BackGroundboard";

        }

        /// <summary>
        /// Puts the background board into non-editing mode and calls SetPenetrate, hides the
        /// whiteboard's menu tool, and makes the background board active.
        /// </summary>
        public void GoBackDesktop()
        {
            if (BackGroundWindow != null)
            {
                BackGroundWindow.Topmost = true;
                WBDataContext.viewModel.EditingMode = InkCanvasEditingMode.None;
                WBDataContext.viewModel.SetPenetrate();
                MessageHub.Execute("SetTopmost", true);
                MessageHub.Execute("SetTopmostV", true);
            }
            VirtualWBmainWindow.VBMenuTool.Visibility = System.Windows.Visibility.Hidden;
            WBDataContext.viewModel.SecletBoard = "BackGroundboard";
            if (cloudWhiteboardWindow != null)
            {
                cloudWhiteboardWindow.Close();
            }
        }

        /// <summary>
        /// Mouse mode for the active board: editing mode None and draw mode None; the whiteboard
        /// also disables hit-testing and the background board calls SetPenetrate.
        /// </summary>
        public void Selcet_Mouse()
        {
            if (WBDataContext.viewModel.SecletBoard == "Whiteboard")
            {
                VirtualWBmainWindow.viewModel.BWEditingMode = InkCanvasEditingMode.None;
                VirtualWBmainWindow.viewModel.BWIsHitTest = false;
                VirtualWBmainWindow.viewModel.BWMouseMode = DrawMode.None;
            }
            else if (WBDataContext.viewModel.SecletBoard == "BackGroundboard")
            {
                if (BackGroundWindow != null)
                {
                    BackGroundWindow.ViewModel.EditingMode = InkCanvasEditingMode.None;
                    BackGroundWindow.ViewModel.SetPenetrate();
                    BackGroundWindow.ViewModel.BGMouseMode = DrawMode.None;
                }
            }
            else if (WBDataContext.viewModel.SecletBoard == "MaxScreen")
            {
                if (maxScreenWindow != null)
                {
                    maxScreenWindow.ViewModel.EditingModeFoucs = InkCanvasEditingMode.None;
                    maxScreenWindow.ViewModel.MXMouseMode = DrawMode.None;
                }
            }
        }

        /// <summary>
        /// Pen mode for the active board: inking is enabled only when the board's draw mode
        /// (BWMode, BGMode or MXMode) is Pen, otherwise editing stays None, while the mouse mode is
        /// set to Pen in every case and a board-specific cursor message is sent.
        /// </summary>
        public void Select_Pen()
        {
            if (WBDataContext.viewModel.SecletBoard == "Whiteboard")
            {
                if (VirtualWBmainWindow.viewModel.BWMode == DrawMode.Pen)
                {
                    VirtualWBmainWindow.viewModel.BWEditingMode = InkCanvasEditingMode.Ink;
                }
                else
                {
                    VirtualWBmainWindow.viewModel.BWEditingMode = InkCanvasEditingMode.None;
                }
                VirtualWBmainWindow.viewModel.BWIsHitTest = true;
                VirtualWBmainWindow.viewModel.BWMouseMode = DrawMode.Pen;
                MessageHub.Execute("SetPenMouse");
            }
            else if (WBDataContext.viewModel.SecletBoard == "BackGroundboard")
            {
                // OpenBackGroundWindow runs first so a closed background window is recreated
                // before its view model is used.
                OpenBackGroundWindow();
                if (BackGroundWindow.ViewModel.BGMode == DrawMode.Pen)
                {
                    BackGroundWindow.ViewModel.EditingMode = InkCanvasEditingMode.Ink;
                }
                else
                {
                    BackGroundWindow.ViewModel.EditingMode = InkCanvasEditingMode.None;
                }
                BackGroundWindow.ViewModel.SetNoPenetrate();
                BackGroundWindow.ViewModel.BGMouseMode = DrawMode.Pen;
                MessageHub.Execute("SetPenMouseForBG");

            }
            else if (WBDataContext.viewModel.SecletBoard == "MaxScreen")
            {
                if (maxScreenWindow != null)
                {
                    if (maxScreenWindow.ViewModel.MXMode == DrawMode.Pen)
                    {
                        maxScreenWindow.ViewModel.EditingModeFoucs = InkCanvasEditingMode.Ink;
                    }
                    else
                    {
                        maxScreenWindow.ViewModel.EditingModeFoucs = InkCanvasEditingMode.None;
                    }
                    maxScreenWindow.ViewModel.MXIsHitTest = true;
                    maxScreenWindow.ViewModel.MXMouseMode = DrawMode.Pen;
                    MessageHub.Execute("SetPenMouseForMX");
                }
            }
        }

        /// <summary>
        /// Eraser mode erases by point; the eraser shape's height is sent with the cursor message
        /// so the cursor can match the eraser size.
        /// </summary>
        public void Select_Eraser()
        {
            if (WBDataContext.viewModel.SecletBoard == "Whiteboard")
            {
                VirtualWBmainWindow.viewModel.BWEditingMode = InkCanvasEditingMode.EraseByPoint;
                VirtualWBmainWindow.viewModel.BWIsHitTest = true;
                VirtualWBmainWindow.viewModel.BWMouseMode = DrawMode.None;
                MessageHub.Execute("SetEraserShapeMouse", VirtualWBmainWindow.viewModel.BWEraserShape.Height);

            }
            else if (WBDataContext.viewModel.SecletBoard == "BackGroundboard")
            {
                // Recreates or re-shows the background window before switching it to erasing.
                OpenBackGroundWindow();
                BackGroundWindow.ViewModel.EditingMode = InkCanvasEditingMode.EraseByPoint;
                BackGroundWindow.ViewModel.SetNoPenetrate();
                MessageHub.Execute("SetEraserShapeMouseForBG", BackGroundWindow.ViewModel.EraserShape.Height);
                BackGroundWindow.ViewModel.BGMouseMode = DrawMode.None;
            }
            else if (WBDataContext.viewModel.SecletBoard == "MaxScreen")
            {
                if (maxScreenWindow != null)
                {
                    maxScreenWindow.ViewModel.EditingModeFoucs = InkCanvasEditingMode.EraseByPoint;
                    MessageHub.Execute("SetEraserShapeMouseForMX", maxScreenWindow.ViewModel.EraserShapeFoucs.Height);
                    maxScreenWindow.ViewModel.MXMouseMode = DrawMode.None;
                }
            }
        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool Close(params object[] i)
        {
            // Closes both main windows for the "Close" message; exceptions are swallowed and the
            // handler always returns true.
            try
            {
                VirtualWBmainWindow.Close();
                BackGroundWindow.Close();
            }
            catch (Exception EX)
            {
            }
            return true;
        }
        /// <summary>
        /// 隐藏窗体
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool HideWB(params object[] i)
        {
            // Only hides the whiteboard, so the window stays loaded and OpenWhiteboard can show it
            // again without recreating it.
            try
            {
                if (VirtualWBmainWindow != null)
                {
                    VirtualWBmainWindow.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
            }
            return true;
        }
        /// <summary>
        /// Returns the background board to non-editing mode and calls SetPenetrate, then sends
        /// SetHToolBarChecked with no argument.
        /// </summary>
        public static void CloseWB()
        {
            if (BackGroundWindow != null)
            {
                BackGroundWindow.ViewModel.EditingMode = InkCanvasEditingMode.None;
                BackGroundWindow?.ViewModel.SetPenetrate();
            }
            MessageHub.Execute("SetHToolBarChecked");
        }
        /// <summary>
        /// 撤销功能
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool Undo(params object[] i)
        {
            // Undo is routed to the window of the active board; an unknown board name or a null
            // window does nothing, and exceptions are swallowed.
            try
            {
                switch (WBDataContext.viewModel.SecletBoard)
                {
                    case "Whiteboard":
                        VirtualWBmainWindow?.Undo();
                        break;
                    case "BackGroundboard":
                        BackGroundWindow?.Undo();
                        break;
                    case "MaxScreen":
                        maxScreenWindow?.Undo();
                        break;
                }

            }
            catch (Exception ex)
            {

            }
            return true;
        }

        /// <summary>
        /// 聚焦截图保存
        /// </summary>
        private void FocusingSave(BitmapSource image)
        {
            // Offers a JPG save dialog on the desktop with a timestamped default name; only an OK
            // result writes the file.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop),//初始路径
                Filter = "jpg文件(*.jpg)|*.jpg",
                Title = "聚焦保存",
                FileName = "聚焦截图" + DateTime.Now.ToString("yyyyMMddHHmmss")
            };
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SaveImageToFile(image, saveFileDialog.FileName);
            }
        }
        private void SaveImageToFile(BitmapSource image, string filePath)
        {
            // .png and .jpg get their own encoders; any other extension is written with the BMP encoder.
            BitmapEncoder encoder = GetBitmapEncoder(filePath);
            // Encodes the bitmap as a single frame; FileMode.Create overwrites any existing file
            // at the path before the success message is shown.
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (FileStream stream = new FileStream(filePath, FileMode.Create))
            {
                encoder.Save(stream);
                Rostrum.Util.CommonHelper.CreateMessageT("聚焦截图已成功保存至本机");
            }
        }
        /// <summary>
        /// 根据文件路径，获取相应的BitmapEncoder
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>BitmapEncoder</returns>
        public static BitmapEncoder GetBitmapEncoder(string filePath)
        {
            // The extension is lower-cased before matching, e.g. "shot.JPG" yields ".jpg" and a
            // JpegBitmapEncoder, while a path without an extension falls through to BMP.
            string extension = Path.GetExtension(filePath).ToLower();
            if (extension.Equals(".png"))
                return new PngBitmapEncoder();
            else if (extension.Equals(".jpg") || extension.Equals(".jpeg"))
                return new System.Windows.Media.Imaging.JpegBitmapEncoder();
            else
                return new BmpBitmapEncoder();
        }

        public void HideAltTab(Window window)
        {
            // Delegates to the whiteboard window's HideAltTab for the given window.
            VirtualWBmainWindow.HideAltTab(window);
        }

        /// <summary>
        /// 设置键盘钩子
        /// </summary>
        ///  
        public static void Hook_Start()
        {
            // Installs the hook only when none is active, so repeated calls do not stack hooks.
            System.Diagnostics.Process cur = System.Diagnostics.Process.GetCurrentProcess();
            if (hHook == 0)
            {
                // 创建键盘HOOK
                KeyBoardHookProcedure = new HookProc(KeyBoardHookProc);
                // The delegate is kept in a static field so the garbage collector cannot collect
                // it while native code still holds the callback; thread id 0 with the module
                // handle makes the low-level hook apply to the whole desktop.
                hHook = SetWindowsHookEx(WH_KEYBOARD_LL,
                        KeyBoardHookProcedure,

                           GetModuleHandle(cur.MainModule.ModuleName), 0);

                if (hHook == 0)
                {
                    Hook_Clear();
                }
            }
        }

        /// <summary>
        /// 取消键盘hook
        /// </summary>
        public static void Hook_Clear()
        {
            // Unhooks only when a handle is held and resets hHook to 0 before throwing, so a
            // failed unhook does not leave a stale handle behind.
            bool retKeyboard = true;
            if (hHook != 0)
            {
                retKeyboard = UnhookWindowsHookEx(hHook);
                hHook = 0;
            }
            if (retKeyboard == false) throw new Exception("UnhookWindowsHookEx failed.");
        }



        // 定义传输结构---键盘
        [StructLayout(LayoutKind.Sequential)]

        public class KeyBoardHookStruct
        {
            /// <summary>
            /// Field order mirrors the structure Windows passes in lParam, and sequential layout
            /// keeps Marshal.PtrToStructure reading the fields at the right offsets.
            /// </summary>
            public int vkCode;    // [in] specifies a virtual-key code. The code must be a value in the range 1 to 254. 
            public int scanCode;  // [in] specifies a hardware scan code for the key. 
            public int flags;     // [in] specifies the extended-key flag, event-injected flag, context code, and transition-state flag. 
            public int time;      // [in] specifies the time stamp for this message. 
            public int dwExtraInfo;  // [in] specifies extra information associated with the message. 
        }


        /// 委托声明
        public delegate int HookProc(int nCode, Int32 wParam, IntPtr lParam);

        // 键盘：钩子方法
        private static int KeyBoardHookProc(int nCode, Int32 wParam, IntPtr lParam)
        {
            // A negative nCode must be passed straight to CallNextHookEx without processing.
            if (nCode >= 0)
            {
                // Copies the key data that lParam points to into a managed object.
                KeyBoardHookStruct KeyDataFromHook = (KeyBoardHookStruct)Marshal.PtrToStructure(lParam, typeof(KeyBoardHookStruct));
                // 开始菜单
                if (KeyDataFromHook.vkCode == (int)System.Windows.Forms.Keys.LWin)
                {
                    // Returning a nonzero value from a low-level keyboard hook stops the key from
                    // reaching other hooks and the target window, so the left Windows key is
                    // swallowed.
                    return 1;
                }
                // 开始菜单
                if (KeyDataFromHook.vkCode == (int)System.Windows.Forms.Keys.RWin)
                {
                    return 1;
                }

                //Alt F4

                if (KeyDataFromHook.vkCode == (int)System.Windows.Forms.Keys.F4 && System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Alt)
                {
                    // ModifierKeys must equal exactly Alt, so F4 with Alt plus another modifier is
                    // not blocked here.
                    return 1;
                }

                //Alt Tab
                if (KeyDataFromHook.vkCode == (int)System.Windows.Forms.Keys.Tab && System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Alt)
                {
                    // Same exact-Alt test for Tab, which blocks Alt+Tab switching.
                    return 1;
                }

                //win+D
                if ((KeyDataFromHook.vkCode == (int)System.Windows.Forms.Keys.LWin && System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.D) || (KeyDataFromHook.vkCode == (int)System.Windows.Forms.Keys.RWin && System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.D))
                {
                    return 1;
                }

                //win+M
                if ((KeyDataFromHook.vkCode == (int)System.Windows.Forms.Keys.LWin && System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.M) || (KeyDataFromHook.vkCode == (int)System.Windows.Forms.Keys.RWin && System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.M))
                {
                    return 1;
                }
            }
            // Every key not swallowed above is passed on to the next hook.
            return CallNextHookEx(hHook, nCode, wParam, lParam);
        }

        /// <summary>
        /// Routes a toolbar mouse-up to the active board through a board-specific message; for an
        /// unrecognized board nothing is sent.
        /// </summary>
        public void MouseUPForDesktopTool()
        {
            if (WBDataContext.viewModel.SecletBoard == "Whiteboard")
            {
                MessageHub.Execute("MouseLeftButtonUpHBForBW");
            }
            else if (WBDataContext.viewModel.SecletBoard == "BackGroundboard")
            {
                MessageHub.Execute("MouseLeftButtonUpHBForBG");
            }
            else if (WBDataContext.viewModel.SecletBoard == "MaxScreen")
            {
                MessageHub.Execute("MouseLeftButtonUpHBForMX");
            }
        }
    }
}

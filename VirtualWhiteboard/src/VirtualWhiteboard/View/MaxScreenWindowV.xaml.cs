/*
 * Runs a full-screen ink canvas that shares the application-wide ViewModel, letting the user draw
 * freehand, erase by point, or drag out lines, circles and rectangles, with an undo stack of
 * snapshots. Tool changes arrive as named MessageHub messages whose handlers set the local draw
 * mode, the ViewModel's editing mode and a custom bitmap cursor. For shapes, mouse-down records
 * the start point, mouse-move asks the ViewModel to draw the geometry while drawerIsMove is set,
 * and mouse-up ends the drag. StrokesChanged only raises a dirty flag; a clone of the strokes is
 * pushed onto MaxScreenHistory when a gesture ends, and Undo restores the previous clone.
 * Window_Loaded must run first so the history holds its empty baseline.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VirtualWhiteboard.Model;
using VirtualWhiteboard.ViewModels;
using NLog;
using MyMessageHub;
using System.Windows.Controls.Primitives;

namespace VirtualWhiteboard.View
{
    /// <summary>
    /// MaxScreenWindowV.xaml 的交互逻辑
    /// </summary>
    public partial class MaxScreenWindowV : Window
    {
        /// <summary>
        /// ViewModel
        /// </summary>
        public VirtualWhiteboard.ViewModels.ViewModel ViewModel = new VirtualWhiteboard.ViewModels.ViewModel();       
        /// <summary>
        /// Dirty flag raised by StrokesChanged and cleared when a snapshot is pushed, so one
        /// gesture yields at most one history entry.
        /// </summary>
        private bool IsStrokesChange = false;
        /// <summary>
        /// Set while Undo rewrites StrokeValueFoucs so the StrokesChanged events it causes are not
        /// taken as a new user edit.
        /// </summary>
        private bool IsStrokesChangeForundo = false;
        /// <summary>
        /// Becomes true once a shape mode is chosen through SetDrawModeForMX; mouse-down ignores
        /// shape drags until then.
        /// </summary>
        private bool enable = false;
        /// <summary>
        /// True between a shape's mouse-down and its release; mouse-move draws geometry only while
        /// it is set.
        /// </summary>
        private bool drawerIsMove = false;//鼠标图形拖动
        /// <summary>
        /// Local copy of the drawing tool, kept in step with ViewModel.MXMode by the handlers
        /// below.
        /// </summary>
        private DrawMode mode = DrawMode.Pen;

        /// <summary>
        /// 构造
        /// </summary>
        public MaxScreenWindowV()
        {
            InitializeComponent();
            // Replaces the instance from the field initializer with the shared one in
            // WBDataContext, so strokes, history and tool settings are the same objects the rest
            // of the application uses.
            this.ViewModel = VirtualWhiteboard.WBDataContext.viewModel;
            this.DataContext = ViewModel;
            // Registered in the constructor rather than in Window_Loaded, so eraser size messages
            // are handled as soon as the window exists.
            MessageHub.Register("EraserSizeSetForMX", EraserSizeSetForMX);

        }
        /// <summary>
        /// 关闭全屏窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Image(object sender, RoutedEventArgs e)
        {
            MessageHub.Execute("SetWindowTop");
            ViewModel.MaxScreenHistory.Clear();//全屏窗口关闭的时候清空历史记录
            // Resetting both the shared MXMode and the local mode to pen means the next open
            // starts in freehand ink rather than a leftover shape tool.
            ViewModel.MXMode = DrawMode.Pen;
            mode = DrawMode.Pen;
            this.Close();
        }
        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //设置主Canvas橡皮的大小
            this.BoardCanvas.EraserShape = new EllipseStylusShape(ViewModel.size, ViewModel.size, 0);
            /*绘图所用的画笔属性*/
            this.ViewModel.DrawingAttributesFoucs.Width = 3;
            this.ViewModel.DrawingAttributesFoucs.Height = 3;
            this.ViewModel.DrawingAttributesFoucs.Color = Colors.Red;
            this.ViewModel.EditingModeFoucs = InkCanvasEditingMode.Ink;
            BoardCanvas.MouseLeftButtonUp += BoardCanvas_MouseLeftButtonUp;
            BoardCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
            BoardCanvas.MouseLeftButtonDown += BoardCanvas_MouseLeftButtonDown;
            BoardCanvas.MouseMove += BoardCanvas_MouseMove;
            // Empty baseline at the bottom of the stack: Undo restores it when every drawn
            // snapshot is gone, returning the canvas to blank.
            this.ViewModel.MaxScreenHistory.Push(new StrokeCollection());
            ViewModel.StrokeValueFoucs.Clear();
            // The remaining tool and cursor messages are handled only once the window has loaded.
            MessageHub.Register("SetDrawModeForMX", SetDrawModeForMX);
            MessageHub.Register("SetEraserShapeMouseForMX", SetEraserShapeMouseForMX);
            MessageHub.Register("SetPenMouseForMX", SetPenMouseForMX);
            MessageHub.Register("MouseLeftButtonUpHBForMX", MouseLeftButtonUpHBForMX);
        }       
        protected override void OnActivated(EventArgs e)
        {
            // Reapplies the custom cursor on each activation, chosen from the shared editing mode,
            // so coming back from another window shows the eraser or pen cursor again.
            if (VirtualWhiteboard.WBDataContext.viewModel.EditingModeFoucs == InkCanvasEditingMode.EraseByPoint)
            {
             
                 // The eraser height is passed as the cursor's pixel size.
                 MessageHub.Execute("SetEraserShapeMouseForMX", ViewModel.EraserShapeFoucs.Height);
            }
            else if (VirtualWhiteboard.WBDataContext.viewModel.EditingModeFoucs == InkCanvasEditingMode.Ink)
            {
                MessageHub.Execute("SetPenMouseForMX");
            }
           //切换到其他窗口保留了画笔状态

            base.OnActivated(e);
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardCanvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //在第二窗口可以将子菜单关掉
            if (e.LeftButton == MouseButtonState.Pressed)
                MessageHub.Execute("CloseSubMenuH");

            // Without a shape drag, moves only close the submenu; freehand ink and erasing are
            // left to InkCanvas.
            if (!drawerIsMove)
                return;
            ViewModel.DrawGeometry(ViewModel.DrawingAttributesFoucs,e, mode, BoardCanvas);
        }
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardCanvas_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A shape drag starts only after a shape mode was chosen, with the left button down
            // and MXMouseMode not None; in pen mode the gesture belongs to InkCanvas.
            if (!enable || mode == DrawMode.Pen || mode == DrawMode.None || e.LeftButton != MouseButtonState.Pressed||ViewModel.MXMouseMode==DrawMode.None)
                return;
            drawerIsMove = true;
            // Records the start point in the ViewModel and clears drawerLastStroke before
            // DrawGeometry runs for this drag.
            ViewModel.drawerIntPos = e.GetPosition(BoardCanvas);
            ViewModel.drawerLastStroke = null;
        }
        /// <summary>
        /// 笔画改变响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            // Changes raised during Undo are ignored; any other change marks the strokes dirty.
            if (!IsStrokesChangeForundo)
                IsStrokesChange = true;
        }
        private void BoardCanvas_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (drawerIsMove)
            {
                drawerIsMove = false;
            }
            // A snapshot follows ink, point-erase and shape gestures, and only if something
            // changed since the last push.
            if (this.BoardCanvas.EditingMode == InkCanvasEditingMode.Ink || this.BoardCanvas.EditingMode == InkCanvasEditingMode.EraseByPoint || mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle)
            {

                if (IsStrokesChange)
                {
                    // Pushes a clone so later edits to the live collection do not alter the stored
                    // entry.
                    ViewModel.MaxScreenHistory.Push(ViewModel.StrokeValueFoucs.Clone());
                    IsStrokesChange = false;
                }
            }
        }
        /// <summary>
        /// 判断是否可以撤销
        /// </summary>
        /// <returns></returns>
        private bool CanUndo()
        {
            // Undo never leaves the stack empty, so this is zero only before Window_Loaded or
            // after Close_Image clears it.
            return ViewModel.MaxScreenHistory.Count != 0;
        }
        /// <summary>
        /// 撤销方法
        /// </summary>
        public void Undo()
        {
            try
            {
                if (!CanUndo())
                {
                    return;
                }
                // Example: with history [empty, A, A+B] (top last), Undo pops A+B and shows A;
                // again pops A and shows the empty baseline; a third pops the baseline, leaves the
                // canvas as is and pushes a new empty collection.
                IsStrokesChangeForundo = true;
                ViewModel.MaxScreenHistory.Pop();
                if (ViewModel.MaxScreenHistory.Count > 0)
                {
                    // Replaces the live strokes with those of the entry now on top, which Peek
                    // leaves on the stack as the state to return to.
                    ViewModel.StrokeValueFoucs.Clear();
                    ViewModel.StrokeValueFoucs.Add(ViewModel.MaxScreenHistory.Peek());
                }
                if (ViewModel.MaxScreenHistory.Count == 0)
                {
                    ViewModel.MaxScreenHistory.Push(new StrokeCollection());
                }
                IsStrokesChangeForundo = false;
            }
            catch(Exception)
            {
                // Clears the suppress flag on failure so later edits are still recorded.
                IsStrokesChangeForundo = false;
            }
        }
        /// <summary>
        /// 橡皮大小设置
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool EraserSizeSetForMX(params object[] i)
        {
            try
            {
                if (i.Length != 0)
                {
                    // The detour through Ink makes the final assignment a real change of editing
                    // mode even if the eraser was already active; WPF InkCanvas applies a new
                    // EraserShape when its editing mode changes.
                    ViewModel.EditingModeFoucs = InkCanvasEditingMode.Ink;
                    // i[0] must be a boxed double; any other type throws and the catch swallows
                    // it.
                    this.BoardCanvas.EraserShape = new EllipseStylusShape((double)(i[0]), (double)(i[0]), 0);
                    ViewModel.EditingModeFoucs = InkCanvasEditingMode.EraseByPoint;
                }
            }
            catch (Exception)
            {
            }
            return true;
        }
        /// <summary>
        /// 设置绘图模式
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool SetDrawModeForMX(params object[] i)
        {
            try
            {
                if (i.Length != 0)
                {
                    // Pen returns early, switching back to ink without touching enable; Line,
                    // Circle, Rectangle and any unknown name (which sets Pen) fall through to the
                    // shape path below.
                    switch (i[0].ToString())
                    {
                        case "Pen":
                            mode = DrawMode.Pen;
                            ViewModel.EditingModeFoucs = InkCanvasEditingMode.Ink;
                            ViewModel.MXMode = mode;
                            return true;
                      
                        case "Line":
                            mode = DrawMode.Line;
                            break;
                        case "Circle":
                            mode = DrawMode.Circle;
                            break;
                        case "Rectangle":
                            mode = DrawMode.Rectangle;
                            break;
                        default:
                            mode = DrawMode.Pen;
                            break;
                    }
                    ViewModel.MXMode = mode;
                    enable = true;
                    // None stops InkCanvas from inking or erasing, leaving mouse input to the
                    // shape handlers.
                    ViewModel.EditingModeFoucs = InkCanvasEditingMode.None;
                }
            }
            catch (Exception)
            {
            }
            return true;
        }
        /// <summary>
        /// 设置橡皮样式鼠标
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool SetEraserShapeMouseForMX(params object[] i)
        {
            try
            {
                if (i.Length != 0)
                {
                    // The later int casts truncate: a size of 20.7 decodes the cursor image at 20
                    // by 20 pixels.
                    double size = (Double)i[0];
                    ViewModel.MXForceCursor = true;
                    var uri = new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/EraserShape.png", UriKind.RelativeOrAbsolute);
                    BitmapImage _image = new BitmapImage();
                    _image.BeginInit();
                    _image.UriSource = uri;
                    _image.DecodePixelHeight = (Int32)size;
                    _image.DecodePixelWidth = (Int32)size;
                    _image.EndInit();
                    //显示鼠标自定义图片
                    BoardCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSource2Bitmap(_image));
                    // Switching to the eraser cursor cancels any shape drag in progress.
                    drawerIsMove = false;
                }
            }
            catch (Exception)
            {
            }            
            return true;
        }
        /// <summary>
        /// 设置画笔样式字段
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool SetPenMouseForMX(params object[] i)
        {
            try
            {
                ViewModel.MXForceCursor = true;
                var uri = new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/Pen@2x.png", UriKind.RelativeOrAbsolute);
                BitmapImage _image = new BitmapImage();
                _image.BeginInit();
                _image.UriSource = uri;
                _image.DecodePixelHeight = 79;
                _image.DecodePixelWidth = 79;
                _image.EndInit();
                //显示鼠标自定义图片
                BoardCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSource2Bitmap(_image));
                // The pen cursor is a fixed 79-pixel image; switching to it also cancels a shape
                // drag.
                drawerIsMove = false;
            }
            catch (Exception)
            {
            }
            return true;
        }
        /// <summary>
        /// HB的图形绘制完成
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool MouseLeftButtonUpHBForMX(params object[] i)
        {
            try
            {
                bool status=false;
                // Reached through MessageHub when a shape gesture ends; a snapshot is pushed only
                // in a shape mode, with MXMouseMode Pen, a drag in progress and changed strokes.
                if (mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle)
                {
                    if (ViewModel.MXMouseMode == DrawMode.Pen)
                    {
                        if (drawerIsMove)
                        {
                            drawerIsMove = false;
                            status = true;
                        }

                         if ((mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle) & status && IsStrokesChange)
                        {
                            ViewModel.MaxScreenHistory.Push(ViewModel.StrokeValueFoucs.Clone());
                            IsStrokesChange = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return true;
        }
        private void Tool_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // status remembers that this release ended a drag, because drawerIsMove is cleared
            // before the push check.
            bool status = false;
            if (mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle)
            {
                if (ViewModel.MXMouseMode == DrawMode.Pen)
                {
                    if (drawerIsMove)
                    {
                        drawerIsMove = false;
                        status = true;
                    }

                    if ((mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle) & status && IsStrokesChange)
                    {
                        ViewModel.MaxScreenHistory.Push(ViewModel.StrokeValueFoucs.Clone());
                        IsStrokesChange = false;
                    }
                }
            }
        }
    }
}

/*
 * Code-behind for a multi-page whiteboard window. Free ink is drawn on the WhiteBoardCanvas ink
 * canvas, while shapes, images, lines and text from the DrawerLib Drawer are children of
 * ImageCanvas. Each page is a VirtualWhiteboardData entry in the shared view model, holding its
 * strokes, an undo History stack of stroke snapshots and lists of its canvas children. Moving to
 * another page first re-renders the thumbnail of the page being left. SetWBpage then files the
 * ImageCanvas children under that page and loads the target page's strokes, children and
 * background. MessageHub handlers registered on load let other parts of the program change tools,
 * eraser size and cursors, or close the board.
 */
namespace VirtualWhiteboard
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using DigiBook.Entity.DataTrack;
    using DrawerLib;
    using DrawerLib.Helpers;
    using DrawerLib.Drawers;
    using Rostrum.Controls;
    using Rostrum.Util;
    using Model;
    using Model.Control;
    using MyMessageHub;
    using ViewModels;
    using System.Windows.Media.Imaging;
    using System.Drawing;
    using DigiBook.DataTrack;
    using System.Diagnostics;



    public partial class VirtualWhiteboardWindow : Window
    {
        /// <summary>
        /// Replaced in the constructor by WBDataContext.viewModel, so this window and every other
        /// user of WBDataContext read and write one shared view model; the instance created here is
        /// dropped.
        /// </summary>
        public ViewModel viewModel = new ViewModel();

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Used by the SetWindowLong wrapper only in 64-bit processes; SetLastError = true lets the
        /// wrapper read the error with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        /// <summary>
        /// 32-bit counterpart, chosen by the wrapper when IntPtr.Size is 4.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int IntSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        /// <summary>
        /// Set by Strokes_StrokesChanged when ink is added or erased outside Undo, and cleared by
        /// the mouse-up handlers once they have pushed a snapshot. One gesture therefore yields one
        /// history entry, however many stroke events it raised.
        /// </summary>
        bool IsStrokesChange = false;
        /// <summary>
        /// True only while Undo rewrites the stroke collection, so Strokes_StrokesChanged does not
        /// mark that rewrite as a new change to push.
        /// </summary>
        private bool IsStrokesChangeForundo = false;
        /// <summary>
        /// Current drawing tool as set by SetDrawModeForWB; the mouse handlers use it to tell
        /// freehand ink from the Line, Circle and Rectangle shape tools.
        /// </summary>
        private DrawMode mode = DrawMode.Pen;
        /// <summary>
        /// Set to true by SetDrawModeForWB for non-pen tools; WhiteBoardCanvas_MouseLeftButtonDown
        /// starts no shape drag while it is false.
        /// </summary>
        private bool enable = false;
        /// <summary>
        /// True from a left-button press that starts a shape until the matching button-up;
        /// WhiteBoardCanvas_MouseMove draws geometry only while it is set.
        /// </summary>
        public bool drawerIsMove = false;
        public bool firstAdd = false;
        /// <summary>
        /// Folder for the full-window PNG exports written by SaveBoard; CloseWhiteBoard deletes its
        /// contents.
        /// </summary>
        public string BlackboardPath = AppDomain.CurrentDomain.BaseDirectory + "/Temp/Blackboard/";
        /// <summary>
        /// One-shot timers that run LeftClick or RightClick 500 ms after a page button is pressed
        /// while a shape is still being created, once that shape has been cleared.
        /// </summary>
        DispatcherTimer LeftButton_ClickTimer = new DispatcherTimer();
        DispatcherTimer RightButton_ClickTimer = new DispatcherTimer();
        private bool HasSaveBlackboard = false;
        /// <summary>
        /// Folder for page thumbnails. The constructor empties it so files from an earlier session
        /// are not reused; file names come from blackBoardid.
        /// </summary>
        public string BlackboardThumbnailPath = AppDomain.CurrentDomain.BaseDirectory + "/Temp/BlackboardThumbnail/";
        /// <summary>
        /// Thumbnail id counter. The first page uses 1 and SaveNewBlackboardThumbnail increments
        /// before use, so ids run 1, 2, 3 and a deleted page's id is not handed out again.
        /// </summary>
        private int blackBoardid = 1;
        /// <summary>
        /// Line last reported by the Drawer's SelectedLineEvent; the lineThumb drag handlers move
        /// it and its XShape.
        /// </summary>
        private Line selectedline;

        [DllImport("kernel32.dll", EntryPoint = "SetLastError")]
        public static extern void SetLastError(int dwErrorCode);


        /// <summary>
        /// Wires the window to the shared view model and creates the Drawer on ImageCanvas before
        /// any event fires, since the load handler and the page code expect viewModel.Drawer and
        /// the thumbnail list to exist.
        /// </summary>
        public VirtualWhiteboardWindow()
        {
            InitializeComponent();
            this.viewModel = WBDataContext.viewModel;
            this.DataContext = viewModel;
            // The eraser starts as a circle whose width and height are the static ViewModel.size;
            // EraserSizeSetForWB replaces it later.
            WhiteBoardCanvas.EraserShape = new System.Windows.Ink.EllipseStylusShape(ViewModel.size, ViewModel.size, 0.0);
            // Old thumbnails are removed before the list is recreated, so list entries and files
            // on disk start in step.
            DeleteFolder(BlackboardThumbnailPath);
            this.viewModel.BlackboardThumbnailList = new ObservableCollection<ThumbnailModel>();
            viewModel.BlackboardSelectedIndex = 0;
            // The Drawer starts with no tool and without continuous drawing;
            // ClearUnCompleteDrawing later switches it to the Locater tool.
            this.viewModel.Drawer = new DrawerLib.Helpers.Drawer(this.ImageCanvas)
            {
                DrawTool = DrawerLib.Tool.None,
                ContinuousDraw = false
            };
            this.viewModel.Drawer.FinishDrawEvent += new DrawerLib.Helpers.FinishEventHandler(this.Drawer_FinishDrawEvent);



            this.viewModel.Drawer.SelectedDrawinfEvent += new DrawerLib.Helpers.SelectedDrawingEventHandler(this.Drawer_SelectedDrawinfEvent);
            ToolMenu.BtnClickEvent += ToolMenu_BtnClickEvent;

            this.viewModel.Drawer.SelectedLineEvent += new DrawerLib.Helpers.SelectedLineEventHandler(Drawer_SelectedLineEvent);
            this.viewModel.Drawer.CancelSelectedLineEvent += new DrawerLib.Helpers.CancelSelectedLineEventHandler(Drawer_CancelSelectedLineEvent);

        }

        /// <summary>
        /// Runs once when the window has loaded. It hooks mouse and stroke events, registers the
        /// MessageHub handlers and creates the first page if none exists. It then seeds that page's
        /// undo history, sizes the floating panels from the work area and writes the first
        /// thumbnail.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel.this_Load();
            this.PreviewMouseDown += new MouseButtonEventHandler(VirtualWhiteboardWindow_MouseDown);
            this.Deactivated += new EventHandler(VirtualWhiteboardWindow_Deactivated);

            // Subscribes to the stroke collection the canvas holds now; AddNewBlackBoard and
            // InsertWb subscribe again after they switch pages.
            WhiteBoardCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;

            WhiteBoardCanvas.MouseLeftButtonUp += WhiteBoardCanvas_MouseLeftButtonUp;
            WhiteBoardCanvas.MouseLeftButtonDown += WhiteBoardCanvas_MouseLeftButtonDown;
            WhiteBoardCanvas.MouseMove += WhiteBoardCanvas_MouseMove;
            WhiteBoardCanvas.PreviewMouseLeftButtonDown += WhiteBoardCanvas_PreviewMouseLeftButtonDown;
            VB.PreviewMouseLeftButtonUp += VB_MouseLeftButtonUp; ;

            HideAltTab(this);


            HelperMethod.Hook_Start();
            // Each handler takes params object[] arguments and returns bool; most of them return
            // true whatever happens inside.
            MessageHub.Register("CloseWhiteBoard", CloseWhiteBoard);
            MessageHub.Register("EraserSizeSetForWB", EraserSizeSetForWB);
            MessageHub.Register("EraserClearForWB", EraserClearForWB);
            MessageHub.Register("SetDrawModeForWB", SetDrawModeForWB);
            MessageHub.Register("SetEraserShapeMouse", SetEraserShapeMouse);
            MessageHub.Register("SetPenMouse", SetPenMouse);
            MessageHub.Register("MouseLeftButtonUpHBForBW", MouseLeftButtonUpHBForBW);
            MessageHub.Register("HideBlackboardList", HideBlackboardList);

            var recOpenBlackboard = new RecOpenBlackboard();
            TrackService.SingleTon.TrackDataOnce(recOpenBlackboard, DateTime.Now.ToString("yyyyMMddHHmmssff"));
            viewModel.BWMode = DrawMode.Pen;
            // Pen is the start tool, so the pen cursor is set through the same message that other
            // code sends.
            MessageHub.Execute("SetPenMouse");

            // On first load the page list is empty, so page 0 is built from the view model's
            // current background and stroke collection with a fresh GUID. Content controls and
            // lines already on ImageCanvas are filed under it.
            if (viewModel.VirtualWhiteboardDatas.Count == 0)
            {
                ViewModel.VirtualWhiteboardData virtualWhiteboardData = new ViewModel.VirtualWhiteboardData();
                virtualWhiteboardData.CurrentPage = 0;
                virtualWhiteboardData.BackgroundImage = viewModel.BackgroundImage;
                virtualWhiteboardData.BWStrokeValue = viewModel.BWStrokeValue;
                virtualWhiteboardData.WhiteboardID = Guid.NewGuid().ToString();
                foreach (var item in ImageCanvas.Children)
                {
                    if (item is ContentControl)
                        virtualWhiteboardData.insertImageControls.Add(item as ContentControl);

                    if (item is System.Windows.Shapes.Line)
                        virtualWhiteboardData.insertLineControls.Add(item as System.Windows.Shapes.Line);

                    if (item is System.Windows.Shapes.Path)
                        viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertPathControls.Add(item as System.Windows.Shapes.Path);

                    if (item is System.Windows.Controls.TextBlock)
                        viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertTextBlockControls.Add(item as System.Windows.Controls.TextBlock);
                }
                viewModel.VirtualWhiteboardDatas.Add(virtualWhiteboardData);

            }
            // Seeds the page's undo stack with a copy of the starting strokes. Undo treats the top
            // entry as the state on screen, so this base entry is what the first Undo returns to.
            viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Push(viewModel.BWStrokeValue.Clone());
            // Panel sizes are fractions of the work area. With a work area 1040 high and 1920
            // wide, VB.Height is 1040 × 0.065 = 67.6 and the board list is 573.9 high and 279.2
            // wide. Its margins are ceil(1920 × 0.173) = 333 from the right and ceil(67.6) + 45 =
            // 113 from the bottom.
            VB.Height = SystemParameters.WorkArea.Height * 0.1 * 0.65;
            VBBlackboardList.Height = SystemParameters.WorkArea.Height * 0.5518;
            VBBlackboardList.Width = VBBlackboardList.Height * 0.4865;
            VBBlackboardList.Margin = new Thickness(0, 0, Math.Ceiling(SystemParameters.WorkArea.Width * 0.173), Math.Ceiling(VB.Height) + 40 + 5);
            VBBackgroundList.Height = SystemParameters.WorkArea.Height * 0.69;
            VBBackgroundList.Margin = new Thickness(0, 0, 5, VB.Height + 40 + 5);
            VBucDrawingToolList.Height = SystemParameters.WorkArea.Height * 0.300;
            VBucDrawingToolList.Width = VBucDrawingToolList.Height;
            // One chained assignment gives the same Thickness to both the window Margin and the
            // drawing-tool list's margin.
            this.Margin = VBucDrawingToolList.Margin = new Thickness(0, 0, SystemParameters.WorkArea.Width * 0.013, VB.Height + 45);


            if (!Directory.Exists(BlackboardThumbnailPath))
                Directory.CreateDirectory(BlackboardThumbnailPath);
            // Entry for the first page: id "1", the packaged background picture as a placeholder
            // image, PageNo 0, and the path 1.jpg that SaveFirstBlackboardThumbnail writes at the
            // end of this method.
            viewModel.BlackboardThumbnailList.Insert(0, new ThumbnailModel
            {
                ID = blackBoardid.ToString(),
                Img = new BitmapImage(new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/WBBackground.png", UriKind.RelativeOrAbsolute)),
                Enable = false,
                PageNo = 0,
                ImgPath = BlackboardThumbnailPath + blackBoardid.ToString() + ".jpg"
            });
            VBMenuTool.Height = SystemParameters.WorkArea.Height * 0.1 * 0.65;
            VBMenuTool.Margin = new Thickness(0, 0, 5, VB.Height + 40 + 5);
            // Both timers use a 500 ms interval; each tick handler stops its timer first, so the
            // timer fires once per Start.
            LeftButton_ClickTimer.Tick += LeftButton_ClickTimerCycle;
            LeftButton_ClickTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            RightButton_ClickTimer.Tick += RightButton_ClickTimerCycle;
            RightButton_ClickTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);


            SaveFirstBlackboardThumbnail();
        }




        /// <summary>
        /// For the shape tools in Pen mouse mode, button-up here ends any drag. If strokes changed
        /// during the drag, it pushes a copy of the strokes onto the current page's history.
        /// </summary>
        private void VB_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle)
            {
                if (viewModel.BWMouseMode == DrawMode.Pen)
                {
                    if (drawerIsMove)
                    {
                        drawerIsMove = false;
                    }

                    if (mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle)
                    {
                        if (IsStrokesChange == true)
                        {
                            Push(viewModel.BWStrokeValue.Clone());
                            IsStrokesChange = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A press on the canvas first closes the board, background and drawing-tool lists. In ink
        /// mode it also re-applies the pen cursor, which SetEraserShapeMouse may have replaced.
        /// </summary>
        private void WhiteBoardCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            VBBlackboardList.Visibility = VBBackgroundList.Visibility = VBucDrawingToolList.Visibility = Visibility.Collapsed;
            VBucDrawingTool.IsHide = true;
            if (WBDataContext.viewModel.BWEditingMode == InkCanvasEditingMode.Ink)
            {
                MessageHub.Execute("SetPenMouse");
            }

        }

        /// <summary>
        /// Moving with the left button pressed sends CloseSubMenuH. Geometry is drawn only while a
        /// shape drag is active, with DrawGeometry given the current pen attributes and the tool.
        /// </summary>
        private void WhiteBoardCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                MessageHub.Execute("CloseSubMenuH");
            }
            if (drawerIsMove == false)
            {
                return;
            }
            else
            {
                viewModel.DrawGeometry(viewModel.BWDrawingAttributes, e, mode, WhiteBoardCanvas);
            }
        }

        /// <summary>
        /// A shape drag starts only for Line, Circle or Rectangle after SetDrawModeForWB has set
        /// enable, and not in Select mouse mode. The press point becomes the drag origin, and
        /// drawerLastStroke is cleared because no stroke exists yet for this drag.
        /// </summary>
        private void WhiteBoardCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (enable == false || mode == DrawMode.Pen || mode == DrawMode.Select || e.LeftButton != MouseButtonState.Pressed || viewModel.BWMouseMode == DrawMode.Select)
            {
                return;
            }
            drawerIsMove = true;
            viewModel.drawerIntPos = e.GetPosition(WhiteBoardCanvas);
            viewModel.drawerLastStroke = null;
        }

        /// <summary>
        /// Every add or removal of strokes hides the floating panels and the menu. During Undo the
        /// change is not flagged, so restoring history does not itself create a history entry.
        /// </summary>
        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            VBBlackboardList.Visibility = VBBackgroundList.Visibility = VBucDrawingToolList.Visibility = Visibility.Collapsed;
            VBucDrawingTool.IsHide = true;
            if (IsStrokesChangeForundo == false)
            {
                IsStrokesChange = true;
            }
            VBMenuTool.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Ends a shape drag. For ink, point erasing or shape tools, it pushes one snapshot if any
        /// stroke event fired since the last push; a single pen stroke raises StrokesChanged and
        /// then this button-up, giving exactly one entry.
        /// </summary>
        private void WhiteBoardCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (drawerIsMove == true)
            {
                drawerIsMove = false;
            }
            if (viewModel.BWEditingMode == InkCanvasEditingMode.Ink || viewModel.BWEditingMode == InkCanvasEditingMode.EraseByPoint || mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle)
            {
                if (IsStrokesChange == true)
                {
                    Push(viewModel.BWStrokeValue.Clone());
                    IsStrokesChange = false;
                }
            }
        }

        /// <summary>
        /// Each history entry is a whole-page StrokeCollection snapshot; callers pass Clone() so
        /// later drawing does not alter the stored entry.
        /// </summary>
        public void Push(StrokeCollection strokes)
        {
            viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Push(strokes);
        }

        private bool CanUndo()
        {
            return viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Count != 0;
        }

        /// <summary>
        /// The top entry is the state on screen, so Undo pops it and shows the new top. Example:
        /// with history [empty, A, A+B] and A+B shown, Undo pops A+B and the canvas gets A. When
        /// the pop empties the stack, an empty collection is pushed back and the strokes on screen
        /// are left as they were.
        /// </summary>
        public void Undo()
        {
            try
            {
                if (CanUndo() == false)
                {
                    return;
                }
                // Stops Strokes_StrokesChanged from marking the Clear and Add below as user
                // changes.
                IsStrokesChangeForundo = true;
                viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Pop();
                if (viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Count > 0)
                {
                    // Clearing and refilling keeps the same collection object, so subscriptions on
                    // it stay attached; Add puts the snapshot's Stroke objects on the page rather
                    // than copies of them.
                    viewModel.BWStrokeValue.Clear();
                    viewModel.BWStrokeValue.Add(viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Peek());
                }
                if (viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Count == 0)
                {

                    Push(new StrokeCollection());
                }

                IsStrokesChangeForundo = false;
            }
            catch (Exception e)
            {
                // Resets the flag on the failure path too; left set, it would stop every later
                // stroke change from being recorded.
                IsStrokesChangeForundo = false;
            }
        }



        /// <summary>
        /// MessageHub handler that asks for confirmation. On Yes it clears strokes and content
        /// controls, resets paging to a single page and empties the page list in place. It then
        /// deletes the export folder's contents and closes the window. It returns true on every
        /// path.
        /// </summary>
        public bool CloseWhiteBoard(params object[] i)
        {
            try
            {
                DialogResultEx m_Re = MessageBoxWindow.DgShow("确认关闭黑板吗？", "(确认关闭后，所有黑板内容将被清空)", this);
                if (m_Re == DialogResultEx.Yes)
                {
                    WBDataContext.viewModel.SecletBoard = "BackGroundboard";
                    viewModel.BWStrokeValue.Clear();
                    EraserSizeControl_Clear_Click();

                    HelperMethod.CloseWB();
                    HelperMethod.Hook_Clear();
                    viewModel.BwCurrentPage = 0;
                    viewModel.TotalPageShow = 1;
                    viewModel.BwCurrentPageShow = 1;
                    viewModel.BwLfetPageIsEnabled = false;
                    viewModel.BwRightPageIsEnabled = false;
                    // Emptying the existing list keeps the same object, so code still holding it
                    // sees it empty; CloseButton_Click assigns a new list instead.
                    viewModel.VirtualWhiteboardDatas.Clear();

                    viewModel.BWMode = DrawMode.Pen;
                    mode = DrawMode.Pen;
                    ViewModels.util.DeleteFile(BlackboardPath);

                    MessageHub.Execute("CloseCloudWindow");

                    this.viewModel.IsBusy = false;
                    this.Close();
                }
            }
            catch (Exception e)
            {

            }
            return true;
        }

        /// <summary>
        /// i[0] must be a boxed double; any other value makes the cast throw, the exception is
        /// swallowed and the eraser stays as it was. Passing through Ink before EraseByPoint makes
        /// the editing mode change, and InkCanvas refreshes its eraser cursor for a new EraserShape
        /// only when EditingMode changes.
        /// </summary>
        private bool EraserSizeSetForWB(params object[] i)
        {
            try
            {
                if (i.Length > 0)
                {
                    viewModel.BWEditingMode = InkCanvasEditingMode.Ink;
                    WhiteBoardCanvas.EraserShape = new System.Windows.Ink.EllipseStylusShape((double)i[0], (double)i[0], 0.0);
                    viewModel.BWEditingMode = InkCanvasEditingMode.EraseByPoint;
                }
            }
            catch (Exception e)
            {

            }
            return true;
        }

        /// <summary>
        /// Walks the children backwards so each removal only shifts entries already visited. With
        /// content controls at 1 and 2, index 2 is removed first and index 1 still points at the
        /// right one.
        /// </summary>
        private bool EraserClearForWB(params object[] i)
        {
            try
            {
                for (int j = this.ImageCanvas.Children.Count - 1; j >= 0; j--)
                {
                    if (ImageCanvas.Children[j] is ContentControl)
                    {
                        ImageCanvas.Children.Remove(ImageCanvas.Children[j]);
                    }
                }
            }
            catch (Exception e)
            {

            }
            return true;
        }

        private void VirtualWhiteboardWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// When another window takes focus, this sends SetTopmost and sends SetTopmostV with a
        /// value chosen by IsFocusingMax. It then deselects every Control on ImageCanvas. The
        /// Delete command removes a Control whose Tag is true, so each Tag is reset to false unless
        /// it holds an XShape.
        /// </summary>
        private void VirtualWhiteboardWindow_Deactivated(object sender, EventArgs e)
        {
            MessageHub.Execute("SetTopmost", true);
            if (!WBDataContext.viewModel.IsFocusingMax)
            {
                MessageHub.Execute("SetTopmostV", true);
            }
            else
            {
                MessageHub.Execute("SetTopmostV", false);
            }
            foreach (var item in ImageCanvas.Children)
            {
                if (item is Control)
                {
                    var control = item as Control;
                    System.Windows.Controls.Primitives.Selector.SetIsSelected(control, false);
                    if (!(control.Tag is XShape))
                        control.Tag = false;
                }
            }
        }

        /// <summary>
        /// On activation, marks this board as the selected one and checks the toolbar button that
        /// matches the current mode: pen, eraser with its current height, or mouse. It then sends
        /// the topmost messages and restarts the hook that Window_IsVisibleChanged and
        /// Window_StateChanged clear.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            WBDataContext.viewModel.SecletBoard = "Whiteboard";
            if (WBDataContext.viewModel.BWEditingMode == InkCanvasEditingMode.Ink)
            {
                MessageHub.Execute("SetHToolBarChecked", "Pen");
                MessageHub.Execute("SetPenMouse");
            }
            else if (WBDataContext.viewModel.BWEditingMode == InkCanvasEditingMode.EraseByPoint)
            {
                MessageHub.Execute("SetHToolBarChecked", "Eraser");
                MessageHub.Execute("SetEraserShapeMouse", viewModel.BWEraserShape.Height);
            }
            else if (viewModel.BWMouseMode == DrawMode.Select)
            {
                MessageHub.Execute("SetHToolBarChecked", "Mouse");
            }

            MessageHub.Execute("SetTopmost", true);
            MessageHub.Execute("SetTopmostV", true);
            HelperMethod.Hook_Start();
            base.OnActivated(e);
        }

        /// <summary>
        /// A press whose original source is a Grid counts as a click on empty space and deselects
        /// every Control on ImageCanvas in the same way as on deactivation.
        /// </summary>
        private void VirtualWhiteboardWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var fe = e.OriginalSource as FrameworkElement;
                if (fe is Grid)
                {
                    foreach (var item in ImageCanvas.Children)
                    {
                        if (item is Control)
                        {
                            var control = item as Control;
                            System.Windows.Controls.Primitives.Selector.SetIsSelected(control, false);
                            if (!(control.Tag is XShape))
                                control.Tag = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same backward removal of content controls as EraserClearForWB, but without its exception
        /// guard; used when closing the board and in SetWBpage before the canvas is refilled.
        /// </summary>
        private void EraserSizeControl_Clear_Click()
        {
            for (int i = this.ImageCanvas.Children.Count - 1; i >= 0; i--)
            {
                if (ImageCanvas.Children[i] is ContentControl)
                {
                    ImageCanvas.Children.Remove(ImageCanvas.Children[i]);
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            MessageHub.Execute("SetTopmost", true);
            MessageHub.Execute("SetTopmostV", true);
            WBDataContext.viewModel.SecletBoard = "BackGroundboard";

        }

        /// <summary>
        /// Hiding the window hands board selection back to "BackGroundboard" and clears the hook;
        /// OnActivated starts it again.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.IsVisible)
            {
                WBDataContext.viewModel.SecletBoard = "BackGroundboard";
                HelperMethod.Hook_Clear();
            }
        }

        /// <summary>
        /// Any window state other than maximized is handled like hiding.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState != WindowState.Maximized)
            {
                WBDataContext.viewModel.SecletBoard = "BackGroundboard";
                HelperMethod.Hook_Clear();
            }
        }



        /// <summary>
        /// Discards any half-made shape before sending OpenBackGroundCanvas.
        /// </summary>
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            ClearUnCompleteDrawing();
            MessageHub.Execute("OpenBackGroundCanvas");
        }

        /// <summary>
        /// Toggles the menu and closes the other panels; vBMenuTool.IsHide is set to true on both
        /// branches.
        /// </summary>
        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            ClearUnCompleteDrawing();
            VBMenuTool.Visibility = VBMenuTool.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            if (VBMenuTool.Visibility == Visibility.Visible)
            {
                vBMenuTool.IsHide = true;
            }
            else
            {
                vBMenuTool.IsHide = true;
            }
            VBBackgroundList.Visibility = VBBlackboardList.Visibility = VBucDrawingToolList.Visibility = Visibility.Collapsed;
            VBucDrawingTool.IsHide = true;
        }

        /// <summary>
        /// Renders the whole window to a PNG in BlackboardPath and returns its path. The floating
        /// panels and the menu are closed and the tool element is hidden during the render, so they
        /// do not appear in the picture. Afterwards the tool element and the menu are shown again,
        /// and the export is recorded with TrackService.
        /// </summary>
        public string SaveBoard()
        {
            MessageHub.Execute("SetTopmost", true);
            MessageHub.Execute("SetTopmostV", true);
            VBBlackboardList.Visibility = VBBackgroundList.Visibility = VBucDrawingToolList.Visibility = Visibility.Collapsed;
            VBucDrawingTool.IsHide = true;
            VBMenuTool.Visibility = Visibility.Collapsed;
            if (!Directory.Exists(BlackboardPath))
                Directory.CreateDirectory(BlackboardPath);
            // The name is a fixed prefix plus a timestamp to the second, so two exports in the
            // same second get the same path.
            string fileName = BlackboardPath + "黑板" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
            tool.Visibility = Visibility.Hidden;
            VirtualWhiteboard.ViewModels.util.SaveWindow(this, 96, fileName, 1);
            var recBlackBoardExport = new RecBlackBoardExport();
            TrackService.SingleTon.TrackDataOnce(recBlackBoardExport, DateTime.Now.ToString("yyyyMMddHHmmssff"));
            tool.Visibility = Visibility.Visible;

            VBMenuTool.Visibility = Visibility.Visible;

            return fileName;
        }

        /// <summary>
        /// Close-button form of CloseWhiteBoard, with the same confirmation and reset. It leaves
        /// the BlackboardPath exports on disk and gives the view model a new empty page list.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResultEx m_Re = MessageBoxWindow.DgShow("确认关闭黑板吗？", "(确认关闭后，所有黑板内容将被清空)", this);

            if (m_Re == DialogResultEx.Yes)
            {
                WBDataContext.viewModel.SecletBoard = "BackGroundboard";
                viewModel.BWStrokeValue.Clear();
                EraserSizeControl_Clear_Click();

                HelperMethod.CloseWB();
                HelperMethod.Hook_Clear();
                viewModel.BwCurrentPage = 0;
                viewModel.TotalPageShow = 1;
                viewModel.BwCurrentPageShow = 1;
                viewModel.BwLfetPageIsEnabled = false;
                viewModel.BwRightPageIsEnabled = false;
                viewModel.VirtualWhiteboardDatas = new List<ViewModel.VirtualWhiteboardData>();

                viewModel.BWMode = DrawMode.Pen;
                mode = DrawMode.Pen;

                MessageHub.Execute("CloseCloudWindow");
                this.viewModel.IsBusy = false;
                this.Close();
            }
        }

        /// <summary>
        /// Calls SetWindowLong in 32-bit processes and SetWindowLongPtr otherwise, and returns the
        /// previous value. The last error is zeroed first because a previous value of zero is
        /// legal: zero with error 0 is returned, while zero with a non-zero error throws
        /// Win32Exception.
        /// </summary>
        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            int lastError = 0;
            IntPtr value = IntPtr.Zero;
            SetLastError(0);
            if (IntPtr.Size == 4)
            {
                int previousLong = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                lastError = Marshal.GetLastWin32Error();
                value = new IntPtr(previousLong);
            }
            else
            {
                value = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
                lastError = Marshal.GetLastWin32Error();
            }

            if (value == IntPtr.Zero && lastError != 0)
            {
                throw new Win32Exception(lastError);
            }

            return value;
        }

        /// <summary>
        /// Keeps the low 32 bits: the narrowing cast, in an unchecked context, drops the high ones.
        /// </summary>
        private static int IntPtrToInt32(IntPtr intPtr)
        {
            return (int)intPtr.ToInt64();
        }

        /// <summary>
        /// Adds the tool-window flag 128 to the window's extended style (index -20), keeping the
        /// bits already set there.
        /// </summary>
        public void HideAltTab(Window window)
        {
            // WindowInteropHelper yields a zero handle before the window has been created, which
            // is why this runs from Window_Loaded and not from the constructor.
            var value = new System.Windows.Interop.WindowInteropHelper(window);
            IntPtr windowLong = GetWindowLong(value.Handle, -20);
            SetWindowLong(value.Handle, -20, new IntPtr(windowLong.ToInt64() | 128));
        }


        /// <summary>
        /// Adds a page after the current one. The half-made shape and any selection are cleared
        /// first, so they are not filed under the page being left, and the background list then
        /// selects its first entry.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            ClearUnCompleteDrawing();
            VBToolMenu.Visibility = Visibility.Collapsed;
            viewModel.Drawer.CancelSelected();
            viewModel.Drawer.CancelSelectedLine();
            AddNewBlackBoard();
            BackgroundList.SelectFirst();
        }


        /// <summary>
        /// Renders the window into 1.jpg with the panels hidden and writes its 215×125 PNG. It then
        /// sets each page's CurrentPage and thumbnail PageNo to its list index. The loop indexes
        /// the thumbnail list by page index, so it needs at least as many thumbnails as pages.
        /// </summary>
        public void SaveFirstBlackboardThumbnail()
        {
            HideToolBar(out bool VBBlackboardListIsShowed, out bool VBBackgroundListIsShowed, out bool VBucDrawingToolListIsShowed);
            if (!Directory.Exists(BlackboardThumbnailPath))
                Directory.CreateDirectory(BlackboardThumbnailPath);

            string imagePath = BlackboardThumbnailPath + 1.ToString() + ".jpg";
            VirtualWhiteboard.ViewModels.util.SaveWindow(this, 96, imagePath, 0);
            SaveThumbnailImage(imagePath);
            for (int i = 0; i < viewModel.VirtualWhiteboardDatas.Count; i++)
            {
                var item = viewModel.VirtualWhiteboardDatas[i];
                viewModel.BlackboardThumbnailList[i].PageNo = i;
                item.CurrentPage = i;
            }
            ShowToolbar(VBBlackboardListIsShowed, VBBackgroundListIsShowed, VBucDrawingToolListIsShowed);

        }

        /// <summary>
        /// Inserts an empty page right after the current one. Example: with pages 0–2 and page 1
        /// shown, the new page gets index 2 and old page 2 moves to 3. BwCurrentPage becomes 2, and
        /// SetWBpage files the canvas children under page 1 before loading the empty page. The new
        /// page then gets a base history entry, a thumbnail at index 2 and the selection. Errors
        /// are swallowed.
        /// </summary>
        private void AddNewBlackBoard()
        {
            try
            {
                // Refreshes the leaving page's thumbnail while its content is still on screen.
                UpdateCurrentBlackboardThumbnail();
                ViewModel.VirtualWhiteboardData virtualWhiteboardData = new ViewModel.VirtualWhiteboardData
                {
                    CurrentPage = viewModel.BwCurrentPage + 1,
                    BackgroundImage = viewModel.BackgroundImage,
                    BWStrokeValue = new StrokeCollection(),
                    WhiteboardID = Guid.NewGuid().ToString()
                };
                // Insert shifts later pages up by one; SaveNewBlackboardThumbnail renumbers
                // CurrentPage and PageNo afterwards.
                viewModel.VirtualWhiteboardDatas.Insert(virtualWhiteboardData.CurrentPage, virtualWhiteboardData);
                viewModel.BwCurrentPage = virtualWhiteboardData.CurrentPage;
                SetWBpage(viewModel.BwCurrentPage, "");
                // Base history entry for the new page, taken from its empty stroke collection, so
                // Undo there returns to an empty board.
                viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Push(viewModel.BWStrokeValue.Clone());
                WhiteBoardCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
                SaveNewBlackboardThumbnail();
                // These two lines mark only the new page's thumbnail as disabled. The branch below
                // then enables all thumbnails when there are two or more, and disables all of them
                // when there is one.
                viewModel.BlackboardThumbnailList.ToList().ForEach(p => p.Enable = true);
                viewModel.BlackboardThumbnailList[viewModel.BwCurrentPage].Enable = false;
                viewModel.BlackboardSelectedIndex += 1;
                if (viewModel.BlackboardThumbnailList.Count > 1)
                {
                    viewModel.BlackboardThumbnailList[viewModel.BwCurrentPage - 1].IsSelected = false;
                    viewModel.BlackboardThumbnailList[viewModel.BwCurrentPage].IsSelected = true;
                    foreach (var item in viewModel.BlackboardThumbnailList)
                    {
                        item.Enable = true;
                    }
                }
                else
                {
                    viewModel.BlackboardThumbnailList[viewModel.BwCurrentPage].IsSelected = true;
                    foreach (var item in viewModel.BlackboardThumbnailList)
                    {
                        item.Enable = false;
                    }
                }
            }
            catch (Exception e1)
            {

            }
        }
        public void LeftButton_ClickTimerCycle(object sender, EventArgs e)
        {
            LeftButton_ClickTimer.Stop();
            LeftClick();
        }
        public void RightButton_ClickTimerCycle(object sender, EventArgs e)
        {
            RightButton_ClickTimer.Stop();
            RightClick();
        }
        /// <summary>
        /// While the Drawer is creating a shape, the shape is cleared and the page move waits 500
        /// ms on the timer; otherwise the move happens at once.
        /// </summary>
        private void LeftButton_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.Drawer.IsObjectCreating)
            {
                ClearUnCompleteDrawing();
                LeftButton_ClickTimer.Start();
                return;
            }

            LeftClick();
        }

        /// <summary>
        /// Moves one page back unless on page 0. It refreshes the current page's thumbnail, then
        /// calls SetWBpage with "Left", which files the canvas children under page + 1, the page
        /// being left.
        /// </summary>
        public void LeftClick()
        {
            try
            {
                VBToolMenu.Visibility = Visibility.Collapsed;
                viewModel.Drawer.CancelSelected();
                viewModel.Drawer.CancelSelectedLine();
                if (viewModel.BwCurrentPage > 0)
                {
                    UpdateOrNewThumbnail();
                    viewModel.BwCurrentPage = viewModel.BwCurrentPage - 1;
                    SetWBpage(viewModel.BwCurrentPage, "Left");
                    viewModel.BlackboardSelectedIndex -= 1;
                }
            }
            catch (Exception e1)
            {

            }
        }

        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.Drawer.IsObjectCreating)
            {
                ClearUnCompleteDrawing();
                RightButton_ClickTimer.Start();
                return;
            }
            RightClick();
        }

        /// <summary>
        /// Moves one page forward unless on the last page; "Right" makes SetWBpage file the canvas
        /// children under page − 1, the page being left.
        /// </summary>
        public void RightClick()
        {
            try
            {
                VBToolMenu.Visibility = Visibility.Collapsed;
                viewModel.Drawer.CancelSelected();
                viewModel.Drawer.CancelSelectedLine();
                if (viewModel.BwCurrentPage < viewModel.VirtualWhiteboardDatas.Count - 1)
                {
                    UpdateOrNewThumbnail();
                    viewModel.BwCurrentPage = viewModel.BwCurrentPage + 1;
                    SetWBpage(viewModel.BwCurrentPage, "Right");
                    viewModel.BlackboardSelectedIndex += 1;
                }
            }
            catch (Exception e1)
            {

            }
        }



        /// <summary>
        /// Adds a page whose background is the given cloud board's picture, once that picture has
        /// been fetched. Like AddNewBlackBoard, the page goes right after the current one. It is
        /// marked IsBackgroundUnchanged and keeps ImgePath in secletBackground, so SetWBpage loads
        /// it as a full URI and disables the background button there.
        /// </summary>
        public void InsertWb(CloudWhiteboard cloudWhiteboards)
        {
            try
            {
                if (cloudWhiteboards.WhiteboardImg == null)
                {
                    //云黑板打开失败
                    CommonHelper.CreateMessageT("打开云黑板失败!", null, 500, 3, 2);
                    return;
                }
                else
                {
                    try
                    {
                        // Requests the image URL and disposes the response at once; any failure
                        // shows the failure message and adds nothing.
                        System.Net.WebRequest.Create(cloudWhiteboards.WhiteboardImg.ToString()).GetResponse().Dispose();//连接云黑板图片，连接失败则无法打开云黑板
                    }
                    catch
                    {
                        //云黑板打开失败
                        CommonHelper.CreateMessageT("打开云黑板失败!", null, 500, 3, 2);
                        return;
                    }
                    firstAdd = true;
                    ViewModel.VirtualWhiteboardData virtualWhiteboardData = new ViewModel.VirtualWhiteboardData
                    {
                        CurrentPage = viewModel.BwCurrentPage + 1
                    };
                    // The cloud picture also becomes the view model's current background before it
                    // is copied to the page.
                    viewModel.BackgroundImage = cloudWhiteboards.WhiteboardImg;
                    virtualWhiteboardData.BackgroundImage = viewModel.BackgroundImage;
                    virtualWhiteboardData.BWStrokeValue = new StrokeCollection();
                    virtualWhiteboardData.IsBackgroundUnchanged = true;
                    virtualWhiteboardData.WhiteboardID = Guid.NewGuid().ToString();
                    virtualWhiteboardData.secletBackground = cloudWhiteboards.ImgePath;

                    viewModel.VirtualWhiteboardDatas.Insert(virtualWhiteboardData.CurrentPage, virtualWhiteboardData);
                    viewModel.BwCurrentPage = virtualWhiteboardData.CurrentPage;
                    SetWBpage(viewModel.BwCurrentPage, "");
                    viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].History.Push(viewModel.BWStrokeValue.Clone());
                    WhiteBoardCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
                    SaveNewBlackboardThumbnail();
                    viewModel.BlackboardThumbnailList.ToList().ForEach(p => p.Enable = true);
                    viewModel.BlackboardThumbnailList[viewModel.BwCurrentPage].Enable = false;
                    viewModel.BlackboardSelectedIndex += 1;
                    // Uses BlackboardSelectedIndex, just incremented, as the new page's thumbnail
                    // index and deselects the entry before it; this relies on the selected index
                    // tracking BwCurrentPage.
                    viewModel.BlackboardThumbnailList[viewModel.BlackboardSelectedIndex].IsSelected = true;
                    viewModel.BlackboardThumbnailList[viewModel.BlackboardSelectedIndex].Enable = true;
                    viewModel.BlackboardThumbnailList[viewModel.BlackboardSelectedIndex - 1].IsSelected = false;
                }
            }
            catch (Exception e1)
            {
            }
        }

        /// <summary>
        /// Switches the canvas to the given page. The tag tells where the page being left sits:
        /// "Left" means page + 1, while "Right" and any other tag except "JumpTo" mean page − 1.
        /// That page's child lists are rebuilt from ImageCanvas; "JumpTo" skips this because JumpTo
        /// has already done it. The target page's strokes, children, background and background-list
        /// selection are then loaded, and errors are swallowed.
        /// </summary>
        private void SetWBpage(int page, string tag)
        {
            try
            {
                // The page count and the arrow buttons' enabled state are recomputed first.
                viewModel.SetTotalpage();
                viewModel.SetbtPageEnabled();
                if (tag.Equals("Left"))
                {
                    // Each list is cleared before refilling, so children are not filed twice. A
                    // child goes into the one list that matches its type, and children of other
                    // types are not kept.
                    viewModel.VirtualWhiteboardDatas[page + 1].insertLineControls.Clear();
                    viewModel.VirtualWhiteboardDatas[page + 1].insertImageControls.Clear();
                    viewModel.VirtualWhiteboardDatas[page + 1].insertPathControls.Clear();
                    viewModel.VirtualWhiteboardDatas[page + 1].insertTextBlockControls.Clear();
                    foreach (var item in ImageCanvas.Children)
                    {
                        if (item is ContentControl)
                            viewModel.VirtualWhiteboardDatas[page + 1].insertImageControls.Add(item as ContentControl);
                        if (item is System.Windows.Shapes.Line)
                            viewModel.VirtualWhiteboardDatas[page + 1].insertLineControls.Add(item as System.Windows.Shapes.Line);
                        if (item is System.Windows.Shapes.Path)
                            viewModel.VirtualWhiteboardDatas[page + 1].insertPathControls.Add(item as System.Windows.Shapes.Path);
                        if (item is System.Windows.Controls.TextBlock)
                            viewModel.VirtualWhiteboardDatas[page + 1].insertTextBlockControls.Add(item as System.Windows.Controls.TextBlock);
                    }
                    viewModel.BlackboardThumbnailList[page + 1].IsSelected = false;
                    viewModel.BlackboardThumbnailList[page].IsSelected = true;
                }
                else if (tag.Equals("Right"))
                {
                    viewModel.VirtualWhiteboardDatas[page - 1].insertLineControls.Clear();
                    viewModel.VirtualWhiteboardDatas[page - 1].insertImageControls.Clear();
                    viewModel.VirtualWhiteboardDatas[page - 1].insertPathControls.Clear();
                    viewModel.VirtualWhiteboardDatas[page - 1].insertTextBlockControls.Clear();
                    foreach (var item in ImageCanvas.Children)
                    {
                        if (item is ContentControl)
                            viewModel.VirtualWhiteboardDatas[page - 1].insertImageControls.Add(item as ContentControl);
                        if (item is System.Windows.Shapes.Line)
                            viewModel.VirtualWhiteboardDatas[page - 1].insertLineControls.Add(item as System.Windows.Shapes.Line);
                        if (item is System.Windows.Shapes.Path)
                            viewModel.VirtualWhiteboardDatas[page - 1].insertPathControls.Add(item as System.Windows.Shapes.Path);
                        if (item is System.Windows.Controls.TextBlock)
                            viewModel.VirtualWhiteboardDatas[page - 1].insertTextBlockControls.Add(item as System.Windows.Controls.TextBlock);
                    }
                    viewModel.BlackboardThumbnailList[page - 1].IsSelected = false;
                    viewModel.BlackboardThumbnailList[page].IsSelected = true;
                }
                else if (tag.Equals("JumpTo"))
                {

                }
                else
                {
                    viewModel.VirtualWhiteboardDatas[page - 1].insertLineControls.Clear();
                    viewModel.VirtualWhiteboardDatas[page - 1].insertImageControls.Clear();
                    viewModel.VirtualWhiteboardDatas[page - 1].insertPathControls.Clear();
                    viewModel.VirtualWhiteboardDatas[page - 1].insertTextBlockControls.Clear();
                    foreach (var item in ImageCanvas.Children)
                    {
                        if (item is ContentControl)
                            viewModel.VirtualWhiteboardDatas[page - 1].insertImageControls.Add(item as ContentControl);
                        if (item is System.Windows.Shapes.Line)
                            viewModel.VirtualWhiteboardDatas[page - 1].insertLineControls.Add(item as System.Windows.Shapes.Line);
                        if (item is System.Windows.Shapes.Path)
                            viewModel.VirtualWhiteboardDatas[page - 1].insertPathControls.Add(item as System.Windows.Shapes.Path);
                        if (item is System.Windows.Controls.TextBlock)
                            viewModel.VirtualWhiteboardDatas[page - 1].insertTextBlockControls.Add(item as System.Windows.Controls.TextBlock);
                    }
                }



                // The page's own collection is assigned, not a copy, so later drawing edits the
                // page data directly.
                viewModel.BWStrokeValue = viewModel.VirtualWhiteboardDatas[page].BWStrokeValue;
                EraserSizeControl_Clear_Click();
                // Children are added back grouped by type: content controls, then lines, paths and
                // text blocks. After a page switch, the z-order follows this grouping rather than
                // the order the items were drawn in.
                ImageCanvas.Children.Clear();
                foreach (var item in viewModel.VirtualWhiteboardDatas[page].insertImageControls)
                {
                    ImageCanvas.Children.Add(item);
                }
                foreach (var item in viewModel.VirtualWhiteboardDatas[page].insertLineControls)
                {
                    ImageCanvas.Children.Add(item);
                }
                foreach (var item in viewModel.VirtualWhiteboardDatas[page].insertPathControls)
                {
                    ImageCanvas.Children.Add(item);
                }
                foreach (var item in viewModel.VirtualWhiteboardDatas[page].insertTextBlockControls)
                {
                    ImageCanvas.Children.Add(item);
                }

                if (viewModel.VirtualWhiteboardDatas[page].IsBackgroundUnchanged)
                {
                    HelperMethod.VirtualWBmainWindow.viewModel.BackgroundImage = new BitmapImage(new Uri((viewModel.VirtualWhiteboardDatas[page].secletBackground).Replace(".jpg", ".png"), UriKind.RelativeOrAbsolute));
                }
                else
                {
                    HelperMethod.VirtualWBmainWindow.viewModel.BackgroundImage = new BitmapImage(new Uri("pack://application:,,," + viewModel.VirtualWhiteboardDatas[page].secletBackground.Replace(".jpg", ".png"), UriKind.RelativeOrAbsolute));
                }

                // Selects the background-list item whose image string equals secletBackground with
                // .png turned back into .jpg, and clears the selected flag on every other item.
                for (int i = 0; i < BackgroundList.list.Items.Count; i++)
                {
                    if (viewModel.VirtualWhiteboardDatas[page].secletBackground.Replace(".png", ".jpg") == ((BackgroundListItem)BackgroundList.list.Items[i]).Img.ToString())
                    {
                        BackgroundList.list.SelectedIndex = i;
                        ((BackgroundListItem)BackgroundList.list.Items[i]).IsSelected = true;
                    }
                    else
                    {
                        ((BackgroundListItem)BackgroundList.list.Items[i]).IsSelected = false;
                    }
                }
                // Together with the branch above, a page shows either its cloud picture with the
                // background button off, or a packaged picture with the button on.
                if (viewModel.VirtualWhiteboardDatas[page].IsBackgroundUnchanged)
                {
                    btn_BG.IsEnabled = false;
                }
                else
                {
                    btn_BG.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// The button's command name arrives as the string form of e.OriginalSource. "Delete"
        /// removes the first Control on ImageCanvas whose Tag is the bool true, then deletes
        /// whatever the Drawer has selected. "ShowInfo" toggles the size label of the selected
        /// shape. Exceptions are swallowed.
        /// </summary>
        private void ToolMenu_BtnClickEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e.OriginalSource.ToString() == "Delete")
                {
                    Control control = null;
                    foreach (var item in ImageCanvas.Children)
                    {
                        if (item is Control)
                        {
                            if (((Control)item).Tag is bool)
                            {
                                if ((bool)((Control)item).Tag == true)
                                {
                                    control = item as Control;
                                    break;
                                }
                            }
                        }
                    }
                    if (control != null)
                        ImageCanvas.Children.Remove(control);

                    this.viewModel.Drawer.DeleteSelected();
                    VBToolMenu.Visibility = Visibility.Collapsed;
                    ToolMenu.IsHide = true;
                }
                if (e.OriginalSource.ToString() == "ShowInfo")
                {
                    var xShape = viewModel.Drawer.Selector.GetSelectedItem();
                    xShape.IsShowSize = !xShape.IsShowSize;
                }
            }
            catch (Exception)
            {
            }
        }

        private void Copybt_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// MessageHub handler that closes every floating panel and the menu and discards a
        /// half-made shape; it returns true.
        /// </summary>
        private bool HideBlackboardList(params object[] i)
        {
            VBBackgroundList.Visibility = VBBlackboardList.Visibility = VBucDrawingToolList.Visibility = Visibility.Collapsed;
            VBucDrawingTool.IsHide = true;
            VBMenuTool.Visibility = Visibility.Collapsed;
            ClearUnCompleteDrawing();
            return true;
        }

        /// <summary>
        /// Creates the thumbnail for the page at BwCurrentPage under the next id. Example: with ids
        /// 1 and 2 used, it renders the window to 3.jpg, writes 3.png at 215×125 and inserts an
        /// entry at BwCurrentPage with Img loaded from 3.png. It then renumbers every page and
        /// thumbnail by list index. Panels are hidden for the render and restored afterwards.
        /// </summary>
        public void SaveNewBlackboardThumbnail()
        {
            blackBoardid++;
            HideToolBar(out bool VBBlackboardListIsShowed, out bool VBBackgroundListIsShowed, out bool VBucDrawingToolListIsShowed);
            if (!Directory.Exists(BlackboardThumbnailPath))
                Directory.CreateDirectory(BlackboardThumbnailPath);
            string ImgPath = BlackboardThumbnailPath + blackBoardid.ToString() + ".jpg";
            VirtualWhiteboard.ViewModels.util.SaveWindow(this, 96, ImgPath, 0);
            SaveThumbnailImage(ImgPath);
            viewModel.BlackboardThumbnailList.Insert(viewModel.BwCurrentPage, new ThumbnailModel
            {
                ID = blackBoardid.ToString(),
                Img = GetBitmapImage(BlackboardThumbnailPath + blackBoardid.ToString() + ".png"),
                ImgPath = ImgPath,
                PageNo = viewModel.BwCurrentPage
            });
            for (int i = 0; i < viewModel.VirtualWhiteboardDatas.Count; i++)
            {
                var item = viewModel.VirtualWhiteboardDatas[i];
                viewModel.BlackboardThumbnailList[i].PageNo = i;
                item.CurrentPage = i;
            }
            ShowToolbar(VBBlackboardListIsShowed, VBBackgroundListIsShowed, VBucDrawingToolListIsShowed);
        }

        /// <summary>
        /// Scales the whole image to exactly 215×125 regardless of aspect ratio, so a 1920×1080
        /// capture is scaled by 0.112 across and 0.116 down. The result is saved next to the source
        /// with .jpg replaced by .png. Image.FromFile keeps the source file open until
        /// image.Dispose at the end.
        /// </summary>
        private void SaveThumbnailImage(string imagePath)
        {
            System.Drawing.Image image = System.Drawing.Image.FromFile(imagePath);
            int width = image.Width;
            int height = image.Height;
            int ratio = height / width;
            Bitmap stretchImage = new Bitmap(215, 125);
            Graphics g = Graphics.FromImage(stretchImage);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(0, 0, 215, 125);
            g.DrawImage(image, destRect, 0, 0, width, height, GraphicsUnit.Pixel);

            stretchImage.Save(imagePath.Replace(".jpg", ".png"));

            stretchImage.Dispose();
            image.Dispose();
        }

        /// <summary>
        /// Re-renders the thumbnail of the page on screen. It finds the entry whose PageNo is
        /// BwCurrentPage, deletes its old files, renders the window to its ImgPath, rebuilds the
        /// PNG and reloads Img from ThumbnailImgPath. It returns false, writing nothing, when no
        /// entry matches; panels are restored on both paths.
        /// </summary>
        public bool UpdateCurrentBlackboardThumbnail()
        {
            HideToolBar(out bool VBBlackboardListIsShowed, out bool VBBackgroundListIsShowed, out bool VBucDrawingToolListIsShowed);
            var model = viewModel.BlackboardThumbnailList.FirstOrDefault(p => p.PageNo == viewModel.BwCurrentPage);
            if (model != null)
            {
                if (!string.IsNullOrEmpty(model.ImgPath))
                    File.Delete(model.ImgPath);
                if (!string.IsNullOrEmpty(model.ThumbnailImgPath))
                    File.Delete(model.ThumbnailImgPath);
                VirtualWhiteboard.ViewModels.util.SaveWindow(this, 96, model.ImgPath, 0);
                SaveThumbnailImage(model.ImgPath);
                // GetBitmapImage reads the bytes into memory, so the file is not left open for the
                // next delete and rewrite.
                model.Img = GetBitmapImage(model.ThumbnailImgPath);
                ShowToolbar(VBBlackboardListIsShowed, VBBackgroundListIsShowed, VBucDrawingToolListIsShowed);
                return true;
            }
            ShowToolbar(VBBlackboardListIsShowed, VBBackgroundListIsShowed, VBucDrawingToolListIsShowed);
            return false;
        }

        /// <summary>
        /// Reopens only the panels that HideToolBar reported as open; the menu it closed stays
        /// closed.
        /// </summary>
        private void ShowToolbar(bool VBBlackboardListIsShowed, bool VBBackgroundListIsShowed, bool VBucDrawingToolListIsShowed)
        {
            VB.Visibility = Visibility.Visible;
            if (VBBlackboardListIsShowed)
                VBBlackboardList.Visibility = Visibility.Visible;
            if (VBBackgroundListIsShowed)
                VBBackgroundList.Visibility = Visibility.Visible;
            if (VBucDrawingToolListIsShowed)
            {
                VBucDrawingToolList.Visibility = Visibility.Visible;
                VBucDrawingTool.IsHide = true;
            }
        }

        /// <summary>
        /// Collapses the panels so a window render captures only the board, and reports through the
        /// out flags which panels were open, for ShowToolbar. Each caller here pairs it with
        /// ShowToolbar around the render.
        /// </summary>
        private void HideToolBar(out bool VBBlackboardListIsShowed, out bool VBBackgroundListIsShowed, out bool VBucDrawingToolListIsShowed)
        {
            VBBlackboardListIsShowed = false;
            VBBackgroundListIsShowed = false;
            VBucDrawingToolListIsShowed = false;
            VB.Visibility = Visibility.Collapsed;
            if (VBBlackboardList.Visibility == Visibility.Visible)
            {
                VBBlackboardList.Visibility = Visibility.Collapsed;
                VBBlackboardListIsShowed = true;
            }
            if (VBBackgroundList.Visibility == Visibility.Visible)
            {
                VBBackgroundList.Visibility = Visibility.Collapsed;
                VBBackgroundListIsShowed = true;
            }
            if (VBucDrawingToolList.Visibility == Visibility.Visible)
            {
                VBucDrawingToolList.Visibility = Visibility.Collapsed;
                VBucDrawingTool.IsHide = true;
                VBucDrawingToolListIsShowed = true;
            }
            if (VBMenuTool.Visibility == Visibility.Visible)
            {
                VBMenuTool.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Jumps straight to the given page. It discards a half-made shape, refreshes the current
        /// thumbnail and files the canvas children under the current page by type. It then switches
        /// with the "JumpTo" tag, so SetWBpage does not file them again under a neighbouring page;
        /// thumbnail selection flags are not touched here.
        /// </summary>
        public void JumpTo(int page)
        {
            ClearUnCompleteDrawing();
            UpdateOrNewThumbnail();
            viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertImageControls.Clear();
            viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertLineControls.Clear();
            viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertPathControls.Clear();
            viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertTextBlockControls.Clear();
            foreach (var item in ImageCanvas.Children)
            {
                if (item is ContentControl)
                    viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertImageControls.Add(item as ContentControl);
            }
            foreach (var item in ImageCanvas.Children)
            {
                if (item is System.Windows.Shapes.Line)
                    viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertLineControls.Add(item as System.Windows.Shapes.Line);
            }
            foreach (var item in ImageCanvas.Children)
            {
                if (item is System.Windows.Shapes.Path)
                    viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertPathControls.Add(item as System.Windows.Shapes.Path);
            }
            foreach (var item in ImageCanvas.Children)
            {
                if (item is System.Windows.Controls.TextBlock)
                    viewModel.VirtualWhiteboardDatas[viewModel.BwCurrentPage].insertTextBlockControls.Add(item as System.Windows.Controls.TextBlock);
            }
            viewModel.BwCurrentPage = page;
            SetWBpage(viewModel.BwCurrentPage, "JumpTo");

        }

        /// <summary>
        /// Toggles the background list and closes the other panels and the menu.
        /// </summary>
        private void btn_BG_Click(object sender, RoutedEventArgs e)
        {

            ClearUnCompleteDrawing();
            VBBackgroundList.Visibility = VBBackgroundList.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            VBBlackboardList.Visibility = VBucDrawingToolList.Visibility = Visibility.Collapsed;
            VBucDrawingTool.IsHide = true;
            VBMenuTool.Visibility = Visibility.Collapsed;

        }

        private void btn_DrawingTool_Click(object sender, RoutedEventArgs e)
        {
            ClearUnCompleteDrawing();
            VBucDrawingToolList.Visibility = VBucDrawingToolList.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            if (VBucDrawingToolList.Visibility == Visibility.Visible)
            {
                VBucDrawingTool.IsHide = true;
            }
            else
            {
                VBucDrawingTool.IsHide = true;
            }
            VBBackgroundList.Visibility = VBBlackboardList.Visibility = Visibility.Collapsed;
            VBMenuTool.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Refreshes the current thumbnail just before the board list opens, so the list shows what
        /// is on screen. With a single page, that thumbnail is also marked selected.
        /// </summary>
        private void btn_BlackBoardSelect_Click(object sender, RoutedEventArgs e)
        {
            ClearUnCompleteDrawing();

            VBToolMenu.Visibility = Visibility.Collapsed;
            viewModel.Drawer.CancelSelected();
            viewModel.Drawer.CancelSelectedLine();
            if (VBBlackboardList.Visibility == Visibility.Collapsed)
            {
                UpdateCurrentBlackboardThumbnail();
            }
            VBBlackboardList.Visibility = VBBlackboardList.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            VBBackgroundList.Visibility = VBucDrawingToolList.Visibility = Visibility.Collapsed;
            VBucDrawingTool.IsHide = true;
            if (viewModel.BlackboardThumbnailList.Count == 1)
            {
                viewModel.BlackboardThumbnailList[0].IsSelected = true;
            }


        }

        /// <summary>
        /// A click anywhere in the main grid closes each panel unless the click came from that
        /// panel's own control type.
        /// </summary>
        private void MainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!(e.Source is ucBackgroundList))
                {
                    VBBackgroundList.Visibility = Visibility.Collapsed;
                }
                if (!(e.Source is ucBlackboardList))
                {
                    VBBlackboardList.Visibility = Visibility.Collapsed;
                }
                if (!(e.Source is ucDrawingToolMenu))
                {
                    VBucDrawingToolList.Visibility = Visibility.Collapsed;
                    VBucDrawingTool.IsHide = true;
                }
                if (!(e.Source is MenuTool))
                {
                    VBMenuTool.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception e1)
            {

            }
        }

        /// <summary>
        /// Refreshes the current page's thumbnail if one exists for its PageNo, and otherwise
        /// creates one through SaveNewBlackboardThumbnail; the page-move methods call it before
        /// leaving a page.
        /// </summary>
        public void UpdateOrNewThumbnail()
        {
            HideToolBar(out bool VBBlackboardListIsShowed, out bool VBBackgroundListIsShowed, out bool VBucDrawingToolListIsShowed);
            var model = viewModel.BlackboardThumbnailList.FirstOrDefault(p => p.PageNo == viewModel.BwCurrentPage);
            if (model != null)
            {
                File.Delete(model.ImgPath);
                File.Delete(model.ThumbnailImgPath);
                VirtualWhiteboard.ViewModels.util.SaveWindow(this, 96, model.ImgPath, 0);
                SaveThumbnailImage(model.ImgPath);
                model.Img = GetBitmapImage(model.ThumbnailImgPath);
            }
            else
            {
                SaveNewBlackboardThumbnail();
            }
            ShowToolbar(VBBlackboardListIsShowed, VBBackgroundListIsShowed, VBucDrawingToolListIsShowed);
        }

        /// <summary>
        /// Removes a page together with its thumbnail, matched by ID, and its image file. Example:
        /// on page 4 of 4, deleting page 2 moves BwCurrentPage back one because the last page was
        /// shown; on page 2 of 4, deleting page 3 leaves it unchanged. Pages and thumbnails are
        /// then renumbered by index, and the arrows are re-enabled as the new position allows.
        /// </summary>
        public void DeleteBlackboardThumbnail(ThumbnailModel model)
        {
            var delModel = viewModel.BlackboardThumbnailList.ToList().FirstOrDefault(p => p.ID == model.ID);
            viewModel.BlackboardThumbnailList.Remove(delModel);
            File.Delete(delModel.ImgPath);
            // The page is found by CurrentPage equal to the thumbnail's PageNo; this holds while
            // both lists are renumbered by index, as the insert and delete paths here do.
            var item = viewModel.VirtualWhiteboardDatas.FirstOrDefault(p => p.CurrentPage == delModel.PageNo);
            viewModel.VirtualWhiteboardDatas.Remove(item);
            if (viewModel.BwCurrentPageShow == viewModel.TotalPageShow)
            {
                viewModel.BwCurrentPage -= 1;
            }
            else if (viewModel.BwCurrentPage > delModel.PageNo)
            {
                viewModel.BwCurrentPage -= 1;
            }
            viewModel.TotalPageShow -= 1;
            for (int i = 0; i < viewModel.VirtualWhiteboardDatas.Count; i++)
            {
                var aitem = viewModel.VirtualWhiteboardDatas[i];
                viewModel.BlackboardThumbnailList[i].PageNo = i;
                aitem.CurrentPage = i;
            }
            if (viewModel.BwCurrentPageShow == viewModel.TotalPageShow)
            {
                viewModel.BwLfetPageIsEnabled = true;
            }

            if (viewModel.BwCurrentPageShow < viewModel.TotalPageShow && viewModel.BwCurrentPageShow > 1)
            {
                viewModel.BwLfetPageIsEnabled = true;
                viewModel.BwRightPageIsEnabled = true;
            }
        }

        /// <summary>
        /// Deletes everything inside dir but leaves dir itself, and ignores a missing folder.
        /// Read-only files get normal attributes first because File.Delete refuses them; subfolders
        /// holding files are emptied recursively before Directory.Delete removes them.
        /// </summary>
        public void DeleteFolder(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return;
            }
            foreach (string d in Directory.GetFileSystemEntries(dir))
            {
                if (File.Exists(d))
                {
                    var fi = new FileInfo(d);
                    if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fi.Attributes = FileAttributes.Normal;
                    File.Delete(d);
                }
                else
                {
                    DirectoryInfo d1 = new DirectoryInfo(d);
                    if (d1.GetFiles().Length != 0)
                    {
                        DeleteFolder(d1.FullName);
                    }
                    Directory.Delete(d);
                }
            }
        }

        /// <summary>
        /// Loads the file fully into memory with OnLoad caching, so the stream can close and the
        /// file stays free to delete; Freeze lets other threads use the image. A missing file
        /// yields an uninitialised BitmapImage rather than an exception.
        /// </summary>
        public BitmapImage GetBitmapImage(string imagePath)
        {
            var bitmapImage = new BitmapImage();
            if (File.Exists(imagePath))
            {
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                using (Stream ms = new MemoryStream(File.ReadAllBytes(imagePath)))
                {
                    bitmapImage.StreamSource = ms;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                }
            }
            return bitmapImage;
        }

        /// <summary>
        /// MessageHub handler that takes a tool name. "Pen" switches the canvas to ink and returns
        /// at once, leaving enable as it is. "Line", "Circle" and "Rectangle" set the shape tool,
        /// enable shape drags and turn canvas editing off so the mouse handlers draw instead. Any
        /// other name sets Pen mode through that same path, so editing stays off. It returns true
        /// in every case.
        /// </summary>
        private bool SetDrawModeForWB(params object[] i)
        {
            try
            {
                if (i.Length > 0)
                {
                    switch (i[0].ToString())
                    {
                        case "Pen":
                            mode = DrawMode.Pen;
                            viewModel.BWEditingMode = InkCanvasEditingMode.Ink;
                            viewModel.BWMode = mode;

                            return true;
                        case "Line":
                            mode = DrawMode.Line; break;
                        case "Circle":
                            mode = DrawMode.Circle; break;
                        case "Rectangle":
                            mode = DrawMode.Rectangle; break;
                        default:
                            mode = DrawMode.Pen; break;
                    }
                    viewModel.BWMode = mode;
                    enable = true;
                    viewModel.BWEditingMode = InkCanvasEditingMode.None;
                }
            }
            catch (Exception e)
            {
            }
            return true;
        }

        /// <summary>
        /// Builds the eraser cursor from the packaged picture decoded at size × size pixels; the
        /// double is truncated, so 30.7 gives 30. It also ends any shape drag, and a non-double
        /// argument throws into the empty catch.
        /// </summary>
        private bool SetEraserShapeMouse(params object[] i)
        {
            try
            {
                if (i.Length > 0)
                {
                    double size = (double)i[0];
                    viewModel.BWForceCursor = true;
                    Uri iconUri = new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/EraserShape.png", UriKind.RelativeOrAbsolute);
                    BitmapImage decoder = new BitmapImage();
                    decoder.BeginInit();
                    decoder.UriSource = iconUri;
                    decoder.DecodePixelHeight = (int)size;
                    decoder.DecodePixelWidth = (int)size;
                    decoder.EndInit();
                    BitmapSource source = decoder;
                    this.WhiteBoardCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSource2Bitmap(source));
                    drawerIsMove = false;
                }
            }
            catch (Exception e)
            {
            }
            return true;
        }

        /// <summary>
        /// Builds the pen cursor the same way as the eraser cursor, but from the pen picture at a
        /// fixed 79 × 79 pixels.
        /// </summary>
        private bool SetPenMouse(params object[] i)
        {
            try
            {
                viewModel.BWForceCursor = true;

                Uri iconUri = new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/Pen@2x.png", UriKind.RelativeOrAbsolute);
                BitmapImage decoder = new BitmapImage();
                decoder.BeginInit();
                decoder.UriSource = iconUri;
                decoder.DecodePixelHeight = 79;
                decoder.DecodePixelWidth = 79;
                decoder.EndInit();
                BitmapSource source = decoder;
                this.WhiteBoardCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSource2Bitmap(source));
                drawerIsMove = false;
            }
            catch (Exception e)
            {
            }

            return true;
        }

        /// <summary>
        /// MessageHub form of the button-up handling for the shape tools. Unlike
        /// VB_MouseLeftButtonUp, it pushes a snapshot only if a drag was actually running when the
        /// message came.
        /// </summary>
        private bool MouseLeftButtonUpHBForBW(params object[] i)
        {
            try
            {
                bool isMouseLeftButtonUpHBForBW = false;


                if (mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle)
                {
                    if (viewModel.BWMouseMode == DrawMode.Pen)
                    {
                        if (drawerIsMove)
                        {
                            drawerIsMove = false;
                            isMouseLeftButtonUpHBForBW = true;
                        }

                        if ((mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle) && isMouseLeftButtonUpHBForBW)
                        {
                            if (IsStrokesChange == true)
                            {
                                Push(viewModel.BWStrokeValue.Clone());
                                IsStrokesChange = false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }
            return true;
        }







        #region DrawerEvent      
        /// <summary>  
        /// 完成绘制事件  
        /// </summary>  
        private void Drawer_FinishDrawEvent()
        {
        }
        /// <summary>
        /// Shows the tool menu for a selected shape and sets its flags: lines set IsLine, column,
        /// cone and cube shapes set IsCube, and any other shape clears both. In the first two
        /// branches the other flag keeps its earlier value.
        /// </summary>
        private void Drawer_SelectedDrawinfEvent(XShape xShape)
        {
            VBToolMenu.Visibility = Visibility.Visible;
            ToolMenu.IsHide = true;
            if (xShape is XLine)
            {
                ToolMenu.IsLine = true;
            }
            else if (xShape is ColumnShape || xShape is ConeShape || xShape is CubeShape)
            {
                ToolMenu.IsCube = true;
            }
            else
            {
                ToolMenu.IsLine = false;
                ToolMenu.IsCube = false;
            }
        }
        /// <summary>
        /// Shows the tool menu under a selected line and lays lineThumb's template line over it as
        /// the drag handle. Open FillTool_UP or StrokeTool_UP panels are closed, and the menu is
        /// moved down 85 or 145 to make up for them. Example: a line from (100,200) to (300,260)
        /// with a 120-wide menu puts the menu at left 200 − 60 = 140 and top 260 + 10 = 270.
        /// </summary>
        private void Drawer_SelectedLineEvent(System.Windows.Shapes.Line line)
        {
            if (HelperMethod.VirtualWBmainWindow.ToolMenu.FillTool_UP.Visibility == Visibility.Visible)
            {
                HelperMethod.VirtualWBmainWindow.ToolMenu.FillTool_UP.Visibility = Visibility.Collapsed;
                Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 85);
            }
            if (HelperMethod.VirtualWBmainWindow.ToolMenu.StrokeTool_UP.Visibility == Visibility.Visible)
            {
                HelperMethod.VirtualWBmainWindow.ToolMenu.StrokeTool_UP.Visibility = Visibility.Collapsed;
                Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 145);
            }
            selectedline = line;
            if (VBToolMenu.Visibility == Visibility.Hidden || VBToolMenu.Visibility == Visibility.Collapsed)
            {
                HelperMethod.VirtualWBmainWindow.ToolMenu.ShowInfo.Visibility = Visibility.Visible;
                VBToolMenu.Visibility = Visibility.Visible;
                ToolMenu.IsHide = true;
            }
            System.Windows.Point first = new System.Windows.Point((line.X1 + line.X2) / 2, (line.Y1 + line.Y2) / 2);
            double top = Math.Max(line.Y1, line.Y2);
            Canvas.SetLeft(VBToolMenu, first.X - VBToolMenu.Width / 2);
            Canvas.SetTop(VBToolMenu, top + 10);
            ToolMenu.IsLine = true;

            // The handle copies the line's end points, is fully transparent and is 10 wider than
            // the line, so it can be grabbed along the line without being seen. The template must
            // already be applied for FindName to return it.
            var outLine = (System.Windows.Shapes.Line)lineThumb.Template.FindName("line", lineThumb);
            outLine.X1 = line.X1;
            outLine.X2 = line.X2;
            outLine.Y1 = line.Y1;
            outLine.Y2 = line.Y2;
            outLine.Stroke = line.Stroke;
            outLine.Cursor = Cursors.SizeAll;
            outLine.Opacity = 0;
            outLine.StrokeThickness = line.StrokeThickness + 10;
            Canvas.SetLeft(lineThumb, 0);
            Canvas.SetTop(lineThumb, 0);
            // Drawer.Objects is keyed by element Uid; XLine and XRanging supply the size-label
            // toggle and the style shown in the menu.
            var xShape = viewModel.Drawer.Objects[line.Uid];
            if (xShape is XLine)
            {
                ToolMenu.ShowInfo.IsChecked = (xShape as XLine).IsShowSize;
                HelperMethod.VirtualWBmainWindow.ToolMenu.BorderSize = (xShape as XLine).Style.BorderSize;
                HelperMethod.VirtualWBmainWindow.ToolMenu.BorderColor = (xShape as XLine).Style.Border;
                HelperMethod.VirtualWBmainWindow.ToolMenu.FillColor = (xShape as XLine).Style.Background;
            }
            if (xShape is XRanging)
            {
                ToolMenu.ShowInfo.IsChecked = (xShape as XRanging).IsShowSize;
                HelperMethod.VirtualWBmainWindow.ToolMenu.BorderSize = (xShape as XRanging).Style.BorderSize;
                HelperMethod.VirtualWBmainWindow.ToolMenu.BorderColor = (xShape as XRanging).Style.Border;
                HelperMethod.VirtualWBmainWindow.ToolMenu.FillColor = (xShape as XRanging).Style.Background;
            }


            // Keeps the menu's top at least 75 above the bottom of the primary screen.
            if (Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 75 > SystemParameters.PrimaryScreenHeight)
            {
                Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, SystemParameters.PrimaryScreenHeight - 75);
            }
        }



        /// <summary>
        /// Hides the menu, clears both menu flags and collapses the handle to a zero-length line at
        /// the origin.
        /// </summary>
        private void Drawer_CancelSelectedLineEvent()
        {
            VBToolMenu.Visibility = Visibility.Collapsed;
            ToolMenu.IsLine = false;
            ToolMenu.IsCube = false;
            var outLine = (System.Windows.Shapes.Line)lineThumb.Template.FindName("line", lineThumb);
            outLine.X1 = 0;
            outLine.X2 = 0;
            outLine.Y1 = 0;
            outLine.Y2 = 0;

        }
        /// <summary>
        /// Moves the selected line and its two help lines by the drag delta, plus the end marks and
        /// size label of a ranging shape, then moves the thumb and the menu with them. Open
        /// sub-panels are closed first, as in Drawer_SelectedLineEvent.
        /// </summary>
        private void onDragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (HelperMethod.VirtualWBmainWindow.ToolMenu.FillTool_UP.Visibility == Visibility.Visible)
            {
                HelperMethod.VirtualWBmainWindow.ToolMenu.FillTool_UP.Visibility = Visibility.Collapsed;
                Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 85);
            }
            if (HelperMethod.VirtualWBmainWindow.ToolMenu.StrokeTool_UP.Visibility == Visibility.Visible)
            {
                HelperMethod.VirtualWBmainWindow.ToolMenu.StrokeTool_UP.Visibility = Visibility.Collapsed;
                Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 145);
            }
            try
            {


                // Near an edge of the primary working area, a delta heading further out is dropped
                // whole, its other axis included. Example: with a working width of 1920 and X2 =
                // 1915 > 1910, a +3 horizontal step is ignored and a −3 step goes through.
                if ((selectedline.X1 > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 10 || selectedline.X2 > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 10))
                {
                    if (e.HorizontalChange > 0)
                        return;
                }
                if ((selectedline.X1 < 10 || selectedline.X2 < 10))
                {
                    if (e.HorizontalChange < 0)
                        return;
                }

                if ((selectedline.Y1 < 10 || selectedline.Y2 < 10))
                {
                    if (e.VerticalChange < 0)
                        return;
                }
                if ((selectedline.Y1 > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 10 || selectedline.Y2 > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 10))
                {
                    if (e.VerticalChange > 0)
                        return;
                }
                // Objects is looked up by Uid before anything moves, so a missing key throws
                // before the line is changed.
                var xShape = viewModel.Drawer.Objects[selectedline.Uid];
                selectedline.X1 += e.HorizontalChange;
                selectedline.Y1 += e.VerticalChange;
                xShape.HelpLine1.X1 += e.HorizontalChange;
                xShape.HelpLine1.Y1 += e.VerticalChange;
                xShape.HelpLine2.X1 += e.HorizontalChange;
                xShape.HelpLine2.Y1 += e.VerticalChange;

                selectedline.X2 += e.HorizontalChange;
                selectedline.Y2 += e.VerticalChange;






                xShape.HelpLine1.X2 += e.HorizontalChange;
                xShape.HelpLine1.Y2 += e.VerticalChange;
                xShape.HelpLine2.X2 += e.HorizontalChange;
                xShape.HelpLine2.Y2 += e.VerticalChange;
                double t = Canvas.GetTop(selectedline);

                if (xShape is XLine)
                {
                    (xShape as XLine).UpdateByAdorner(0, 0);
                }
                if (xShape is XRanging)
                {
                    (xShape as XRanging).leftPointLine.X1 += e.HorizontalChange;
                    (xShape as XRanging).leftPointLine.Y1 += e.VerticalChange;
                    (xShape as XRanging).leftPointLine.X2 += e.HorizontalChange;
                    (xShape as XRanging).leftPointLine.Y2 += e.VerticalChange;
                    (xShape as XRanging).rightPointLine.X1 += e.HorizontalChange;
                    (xShape as XRanging).rightPointLine.Y1 += e.VerticalChange;
                    (xShape as XRanging).rightPointLine.X2 += e.HorizontalChange;
                    (xShape as XRanging).rightPointLine.Y2 += e.VerticalChange;
                    Canvas.SetLeft((xShape as XRanging).txtSize, (Canvas.GetLeft((xShape as XRanging).txtSize)) + e.HorizontalChange);
                    Canvas.SetTop((xShape as XRanging).txtSize, (Canvas.GetTop((xShape as XRanging).txtSize)) + e.VerticalChange);

                }

                // The thumb and the menu's left edge follow the delta; the menu's top is then set
                // 10 below whichever end of the line is lower on screen.
                var thumb = sender as System.Windows.Controls.Primitives.Thumb;

                Canvas.SetLeft(thumb, Canvas.GetLeft(thumb) + e.HorizontalChange);
                Canvas.SetTop(thumb, Canvas.GetTop(thumb) + e.VerticalChange);

                Canvas.SetLeft(VBToolMenu, Canvas.GetLeft(VBToolMenu) + e.HorizontalChange);

                if (selectedline.Y1 > selectedline.Y2)
                {
                    Canvas.SetTop(VBToolMenu, selectedline.Y1 + 10);
                }
                else
                {
                    Canvas.SetTop(VBToolMenu, selectedline.Y2 + 10);
                }
                double left = Canvas.GetLeft(VBToolMenu);
                // Lifts the menu by 50 if its top comes within 50 of the working area's bottom,
                // then also clamps it to 75 above the primary screen's bottom.
                if (Canvas.GetTop(VBToolMenu) + 50 > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height)
                {
                    Canvas.SetTop(VBToolMenu, Canvas.GetTop(VBToolMenu) - 50);
                }
                double left2 = Canvas.GetLeft(HelperMethod.VirtualWBmainWindow.VBToolMenu);
                if (Canvas.GetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu) + 75 > SystemParameters.PrimaryScreenHeight)
                {
                    Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, SystemParameters.PrimaryScreenHeight - 75);
                }

            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// When the drag ends, a ranging shape has its line copied into Drawing and its tangent
        /// points rebuilt 20 units along the perpendicular at each end. Other shapes are left as
        /// they are.
        /// </summary>
        private void lineThumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
                XShape xShape = viewModel.Drawer.Objects[selectedline.Uid];
                if (xShape is XRanging)
                {
                    double? k = null;
                    double rotateAngle;
                    System.Windows.Point leftTangentPoint = new System.Windows.Point(),
                       rightTangentPoint = new System.Windows.Point();
                    // A vertical line has no slope, so k stays null and rotateAngle is ±90
                    // depending on which end is lower. Otherwise rotateAngle is atan(k) in
                    // degrees; k = 1 gives 45.
                    if (selectedline.X1 == selectedline.X2)
                        rotateAngle = (selectedline.Y1 > selectedline.Y2) ? 90 : -90;
                    else
                    {
                        k = (selectedline.Y2 - selectedline.Y1) / (selectedline.X2 - selectedline.X1);
                        rotateAngle = Math.Atan((double)k) / Math.PI * 180;
                    }
                    // k == 0 is tested before invertK because −1/0 on a double? gives negative
                    // infinity, not null. A null k, the vertical case, makes invertK null and
                    // lands in the last branch.
                    double? invertK = -1 / k;
                    int lenght = 20;
                    if (k == 0)
                    {
                        // Horizontal line: the perpendicular is vertical, so the tangent points
                        // sit 20 units above each end point.
                        leftTangentPoint.X = selectedline.X1;
                        leftTangentPoint.Y = selectedline.Y1 - lenght;
                        rightTangentPoint.X = selectedline.X2;
                        rightTangentPoint.Y = selectedline.Y2 - lenght;
                    }
                    else if (invertK != null)
                    {
                        // Offset of length 20 along the perpendicular: dx = √(400 / (1 +
                        // invertK²)), signed by the angle, and dy = dx · invertK. Example: a line
                        // from (0,0) to (100,100) has k = 1, invertK = −1 and dx = √200 ≈ 14.14,
                        // so the left point is (14.14, −14.14), 20 from the start.
                        double leftX = Math.Sqrt((lenght * lenght) / (1 + (double)invertK * (double)invertK)) * (rotateAngle > 0 ? 1 : -1);
                        leftTangentPoint.X = leftX + selectedline.X1;
                        leftTangentPoint.Y = selectedline.Y1 + leftX * (double)invertK;
                        rightTangentPoint.X = leftX + selectedline.X2;
                        rightTangentPoint.Y = selectedline.Y2 + leftX * (double)invertK;
                    }
                    else
                    {
                        // Vertical line: rotateAngle is 90 when Y1 > Y2, which puts both points 20
                        // to the right; otherwise they sit 20 to the left.
                        leftTangentPoint.X = selectedline.X1 + (rotateAngle == 90 ? lenght : -lenght);
                        leftTangentPoint.Y = selectedline.Y1;
                        rightTangentPoint.X = selectedline.X2 + (rotateAngle == 90 ? lenght : -lenght);
                        rightTangentPoint.Y = selectedline.Y2;
                    }
                    (xShape as XRanging).Drawing.X1 = selectedline.X1;
                    (xShape as XRanging).Drawing.Y1 = selectedline.Y1;
                    (xShape as XRanging).Drawing.X2 = selectedline.X2;
                    (xShape as XRanging).Drawing.Y2 = selectedline.Y2;
                    (xShape as XRanging).tangent1 = leftTangentPoint;
                    (xShape as XRanging).tangent2 = rightTangentPoint;
                }


            }
            catch (Exception)
            {
                // Any failure while rebuilding the points signals a breakpoint to an attached
                // debugger.
                Debugger.Break();
            }
        }
        private void lineThumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
        }


        /// <summary>
        /// Discards a shape the Drawer is still creating; page moves, panel toggles and the
        /// minimise button call it first. Polygons are closed with Over. Column, cube and cone
        /// shapes are finished with IsFinishRoound set, and the Drawer's creation state is reset.
        /// In each of these cases the shape's control and its Objects entry are then removed; any
        /// other shape is finished rather than removed. The tool ends as Locater, and exceptions
        /// are swallowed.
        /// </summary>
        public void ClearUnCompleteDrawing()
        {

            try
            {



                if (viewModel.Drawer.IsObjectCreating)
                {
                    if (viewModel.Drawer.xPolygon != null)
                    {
                        var uid = viewModel.Drawer.xPolygon.Id;
                        viewModel.Drawer.xPolygon.Over();
                        viewModel.Drawer.Page.Children.Remove((viewModel.Drawer.Objects[uid] as XPolygon).contentControl);
                        viewModel.Drawer.Objects.Remove(uid);
                        viewModel.Drawer.xPolygon = null;
                    }
                    else if (viewModel.Drawer.columnShape != null)
                    {
                        var uid = viewModel.Drawer.columnShape.Id;
                        viewModel.Drawer.columnShape.IsFinishRoound = true;
                        viewModel.Drawer.columnShape.Finish();
                        viewModel.Drawer.Selector.IsDrawing = false;
                        viewModel.Drawer.IsObjectCreating = false;
                        viewModel.Drawer.DrawTool = DrawerLib.Tool.Locater;
                        viewModel.Drawer.Page.Children.Remove((viewModel.Drawer.Objects[uid] as ColumnShape).contentControl);
                        viewModel.Drawer.Objects.Remove(uid);
                        viewModel.Drawer.columnShape = null;
                    }
                    else if (viewModel.Drawer.cubeShape != null)
                    {
                        var uid = viewModel.Drawer.cubeShape.Id;
                        viewModel.Drawer.cubeShape.IsFinishRoound = true;
                        viewModel.Drawer.cubeShape.Finish();
                        viewModel.Drawer.Selector.IsDrawing = false;
                        viewModel.Drawer.IsObjectCreating = false;
                        viewModel.Drawer.DrawTool = DrawerLib.Tool.Locater;
                        viewModel.Drawer.Page.Children.Remove((viewModel.Drawer.Objects[uid] as CubeShape).contentControl);
                        viewModel.Drawer.Objects.Remove(uid);
                        viewModel.Drawer.cubeShape = null;
                    }
                    else if (viewModel.Drawer.coneShape != null)
                    {
                        var uid = viewModel.Drawer.coneShape.Id;
                        viewModel.Drawer.coneShape.IsFinishRoound = true;
                        viewModel.Drawer.coneShape.Finish();
                        viewModel.Drawer.Selector.IsDrawing = false;
                        viewModel.Drawer.IsObjectCreating = false;
                        viewModel.Drawer.DrawTool = DrawerLib.Tool.Locater;
                        viewModel.Drawer.Page.Children.Remove((viewModel.Drawer.Objects[uid] as ConeShape).contentControl);
                        // A cone also places a guide ellipse, lines and size paths directly on the
                        // page, and each of them is removed here.
                        viewModel.Drawer.Page.Children.Remove(viewModel.Drawer.coneShape.StartPointEllipse);
                        viewModel.Drawer.Page.Children.Remove(viewModel.Drawer.coneShape.CenterLine);
                        viewModel.Drawer.Page.Children.Remove(viewModel.Drawer.coneShape.RightPointUpLine);
                        viewModel.Drawer.Page.Children.Remove(viewModel.Drawer.coneShape.LeftPointUpLine);
                        viewModel.Drawer.Page.Children.Remove(viewModel.Drawer.coneShape.LeftPointDownLine);
                        viewModel.Drawer.Page.Children.Remove(viewModel.Drawer.coneShape.RightPointDownLine);
                        viewModel.Drawer.Page.Children.Remove(viewModel.Drawer.coneShape.pathSize1);
                        viewModel.Drawer.Page.Children.Remove(viewModel.Drawer.coneShape.pathSize2);
                        viewModel.Drawer.Objects.Remove(uid);
                        viewModel.Drawer.coneShape = null;

                    }
                    else
                    {
                        // The last entry in Drawer.Objects is taken as the shape being created,
                        // and it is kept on the page.
                        viewModel.Drawer.Objects.Last().Value.Finish();
                    }
                }
                viewModel.Drawer.DrawTool = Tool.Locater;
            }
            catch (Exception e)
            {

            }
        }
        #endregion
    }
}

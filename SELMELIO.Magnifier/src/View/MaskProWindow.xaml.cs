/*
 * Dims the whole window except one user-chosen screen rectangle, and inside that hole lets the
 * user draw shapes, move and resize them, recolour them, erase them, undo changes, save the result
 * and later replay the shapes one by one as fade-outs. The shapes are numbered rectangles, plain
 * rectangles and polygons. mainPath covers the window with oriRectGeometry minus drawRect.
 * mainCanvas sits over the hole and holds the shapes, and eight PointControls on rootCanvas resize
 * the hole. UserPaintObjects serves both as the shape list and as the undo history. Edits append
 * copies tagged with UserHistoryOperate, and btn_Revert_Click pops the newest entry and reverses
 * it. Polygons are edited as DragPointControls in mainCanvas.DataModels, and ReStorePath turns
 * them into Path shapes; it runs before most tool changes. IniData rebuilds a saved
 * FillRectDataRoot from screen coordinates, and btn_Save_Click writes one back. In show mode
 * PlayNext and PlayPrevious step through the shapes by their Order value.
 */
using DragControlDragBehavior = SELMELIO.SpotLightLib.SpotLight.Behaviors.DragControlDragBehavior;
using ZenlaNix.SpotLight.UserControls;
using Microsoft.Expression.Interactivity.Layout;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using SELMELIO.Controls.RadioButtons;
using SELMELIO.Enums;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.Windows.View;
using SELMELIO.Windows.ScreenColorPicker;
using Application = System.Windows.Application;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using VisualHelper = SELMELIO.Utilities.VisualHelper;
using System.Windows.Threading;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskProWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaskProWindow : FrameworkBaseWindow, ICardPlayer
    {
        /// <summary>
        /// The eight resize handles of the selected region, kept on rootCanvas rather than
        /// mainCanvas. AddPC creates them when a region is first completed or loaded by IniData,
        /// and UpdatePC only moves them afterwards. Until all eight exist, ShowOrHidePointControl
        /// does nothing and UpdatePC ignores the null fields.
        /// </summary>
        private PointControl pointControlLeftTop;
        private PointControl pointControlTop;
        private PointControl pointControlRightTop;
        private PointControl pointControlRight;
        private PointControl pointControlBottomRight;
        private PointControl pointControlBottom;
        private PointControl pointControlBottomLeft;
        private PointControl pointControlLeft;

        /// <summary>
        /// 全屏按钮点击事件，用于通知全屏页面
        /// </summary>
        public System.EventHandler<FullScreenEventArgs> WhenUserClickZoomInHandler;

        /// <summary>
        /// These locks are static, so every MaskProWindow instance shares them. PolygonLocker
        /// serialises ReStorePath and ShowAsPointControl, the two places that add to or empty
        /// mainCanvas.DataModels. orderLocker wraps the Order swaps done by the two order buttons.
        /// </summary>
        private static object PolygonLocker = new object();
        private static object orderLocker = new object();
        /// <summary>
        /// The DataContext. Its IsShowMode decides between edit and playback behaviour almost
        /// everywhere below, and its SelectedColor and LineWidth style every new shape and the ink
        /// pen.
        /// </summary>
        private MaskProViewModel maskProViewModel = new MaskProViewModel();

        public EventHandler ReOpenMaskWindowHandler;
        /// <summary>
        /// SetModel raises this with true when it enters PDF-drag mode and with false when it
        /// enters any other mode, so the host can route mouse input to whatever lies under the
        /// mask.
        /// </summary>
        public Action<bool> UserDragPdfMove;
        public Action ShowModelMoveCompleted;
        /// <summary>
        /// 到达中心点后的回调
        /// </summary>
        public Action<MaskProWindow, Point, Point> MoveCenterHandler;
        /// <summary>
        /// btn_Save_Click invokes this with the FillRectDataRoot it builds from the region and the
        /// live shapes, passing this window along as well.
        /// </summary>
        public Action<FillRectDataRoot, MaskProWindow> SaveAction;
        /// <summary>
        /// 播放完毕回调事件
        /// </summary>
        public Action PlayCompleted;
        /// <summary>
        /// A fixed key. SetMohuDrawingAttributes stores one string of property data under it on the
        /// canvas's default drawing attributes, and it adds that data only when the key is absent.
        /// </summary>
        Guid mohuGuid = new Guid("5C3B789C-CF2E-B6ED-4EE4-4C80CB037D9D");

        /// <summary>
        /// The rectangle currently being drawn by a press-and-drag. MainCanvas_MouseLeftButtonDown
        /// creates it and MaskWindow_PreviewMouseMove1 grows it. On button up the handler either
        /// discards it, if it is too small, or hooks up its mouse handlers. Any mouse move without
        /// the left button pressed resets it to null.
        /// </summary>
        VisualObjectModel visualObjectModel = null;
        /// <summary>
        /// This class only ever clears the flag. It does so when the region is moved or resized, so
        /// that any page-relative coordinates tied to the old position count as stale.
        /// </summary>
        public bool IsPagePointHasValue { get; set; }

        public double PageLeftPointX
        {
            get; set;
        }
        public double PageLeftPointY
        {
            get; set;
        }
        public double PageRightPointX
        {
            get; set;
        }
        public double PageRightPointY
        {
            get; set;
        }
        public int CurrentPageIndex
        {
            get; set;
        }
        public int RightPageIndex
        {
            get; set;
        }
        /// <summary>
        /// The active tool. SetModel writes it. ReStorePath, ShowAsPointControl and
        /// MainCanvas_PreviewMouseLeftButtonDown reset or restore it. The mouse handlers branch on
        /// it to decide between drawing rectangles, adding polygon vertices, erasing or recording
        /// text.
        /// </summary>
        public UserDrawOpreateType UserOperate
        {
            get; set;
        }
        /// <summary>
        /// 绘制加粗字体大小
        /// </summary>
        public int FontSize { get; set; } = 12;
        /// <summary>
        /// 记录用户的历史操作数据
        /// </summary>
        public List<VisualObjectModel> UserPaintObjects = new List<VisualObjectModel>();
        /// <summary>
        /// 用户开始选择的矩形区
        /// </summary>
        private RectangleGeometry drawRect = new RectangleGeometry();
        /// <summary>
        /// The two flags run the region-selection state machine. A press on mainPath with no region
        /// yet sets isBeginSelectRect. Global drag messages then stretch drawRect, and button up
        /// sets isDrawRectCompleted and clears isBeginSelectRect. Once completed, no new region can
        /// be started; only moves and resizes are possible.
        /// </summary>
        private bool isDrawRectCompleted = false;
        private bool isBeginSelectRect = false;
        /// <summary>
        /// The region corners in rootCanvas coordinates; drawRect is always rebuilt from these two.
        /// Button up normalises them so Start is the top-left corner. Later handle drags shift them
        /// edge by edge without normalising them again.
        /// </summary>
        private Point drawRectStartPoint = new Point();
        /// <summary>
        /// 开始绘制矩形区
        /// </summary>
        public Point DrawRectStartPoint
        {
            get { return drawRectStartPoint; }
            private set { drawRectStartPoint = value; }
        }
        private Point drawRectEndPoint = new Point();
        /// <summary>
        /// 绘制矩形区的结束位置
        /// </summary>
        public Point DrawRectEndPoint
        {
            get { return drawRectEndPoint; }
            private set { drawRectEndPoint = value; }
        }
        /// <summary>
        /// 拖拽移动pdf
        /// </summary>
        private bool isUserDragPDFMoveRect = false;
        /// <summary>
        /// True while SetModel has the window in PDF-drag mode, where mainCanvas ignores hit
        /// testing.
        /// </summary>
        public bool IsUserDragPDFMove
        {
            get { return isUserDragPDFMoveRect; }
            private set { isUserDragPDFMoveRect = value; }
        }
        /// <summary>
        /// A rectangle covering the window plus 100 extra pixels of height, built in
        /// MaskWindow_Loaded. Every update of mainPath.Data excludes drawRect from it to cut the
        /// hole. Anything that recombines geometry therefore expects Loaded to have run first.
        /// </summary>
        RectangleGeometry oriRectGeometry = null;

        /// <summary>
        /// 缩放
        /// </summary>
        public bool isScaleOperate = false;
        public bool isCallMove = false;
        public bool isCallMoveStep3 = false;

        /// <summary>
        /// A WinForms message filter that reports left-button drags to UserClickLeftButton,
        /// including drags that WPF mouse events on this window might miss. The constructor
        /// registers it and MaskProWindow_Closed unregisters it.
        /// </summary>
        private GlobalHandler globalClick;
        /// <summary>
        /// The ink editing mode to restore when a shape selection is dropped. SetModel writes it,
        /// and selecting a shape sets it to None.
        /// </summary>
        private InkCanvasEditingMode userEditingMode = InkCanvasEditingMode.None;
        /// <summary>
        /// 用户拖拽点位出发调整放大了蒙层
        /// </summary>
        private bool isUserDragResize = false;

        /// <summary>
        /// The last mouse position in rootCanvas coordinates. Shape drags and region moves both
        /// read it and overwrite it on every step, so each step applies only the movement made
        /// since the previous event, never the total since the press.
        /// </summary>
        private Vector vectorDragStart;

        /// <summary>
        /// Set by SetModel(false, true). While it is set, mainPath_MouseMove moves the whole region
        /// with the mouse.
        /// </summary>
        private bool isUserDragMoveRect = false;
        bool isScalCompleted = false;
        /// <summary>
        /// The background task started by btn_Scale_Click polls this flag every 100 ms.
        /// CallLastStep sets it, and ScaleMask sets the backing field directly; either one releases
        /// the wait.
        /// </summary>
        public bool IsScalCompleted
        {
            get
            {
                return isScalCompleted;
            }
            set
            {
                isScalCompleted = value;
            }
        }

        /// <summary>
        /// After SetDrawingAttributes and SetMohuDrawingAttributes run, each of these refers to the
        /// canvas's DefaultDrawingAttributes object, which those methods then modify.
        /// </summary>
        private DrawingAttributes tempDa = null;
        private DrawingAttributes mohuDrawingAttributes = null;

        /// <summary>
        /// A copy of the shape being dragged. The first Dragging event creates it, later events
        /// move it, and DragFinished appends it to the history once, so a whole drag leaves a
        /// single MoveRect entry.
        /// </summary>
        VisualObjectModel temModel = null;
        /// <summary>
        /// 判断是否点击在区域内部
        /// </summary>
        bool isClickInInkCanvas = false;
        /// <summary>
        /// The polygon being drawn by clicks. It is created on the first vertex in SpotPolygon
        /// mode, shared with mainCanvas through DataModels and CurrentId, and cleared by
        /// ReStorePath.
        /// </summary>
        private DataModel dataModel;

        /// <summary>
        /// PDF文件快照的
        /// </summary>
        public System.Drawing.Point PDFLeftScreenCornerPoint = new System.Drawing.Point(0, 0);
        /// <summary>
        /// The two corners bound the PDF area in screen pixels. Region selection is clamped inside
        /// them, and a handle drag or region move that would leave them is ignored. Both start at
        /// (0,0), so the host must assign them before the region can be moved or resized.
        /// </summary>
        public System.Drawing.Point PDFRightScreenCornerPoint = new System.Drawing.Point(0, 0);
        /// <summary>
        /// 标记操作模式
        /// </summary>
        private UserDrawOpreateType tempDrawOperateType;
        /// <summary>
        /// isSelected is true while a shape chosen by VisualObject_MouseLeftButtonDown is selected,
        /// and it stops both press handlers from starting a new drawing. When the canvas later has
        /// no selection, MainCanvas_PreviewMouseLeftButtonDown clears it and restores
        /// tempDrawOperateType as the tool.
        /// </summary>
        private bool isSelected = false;
        /// <summary>
        /// The previous handle-drag position, used by UserDragMove to compute the offset for each
        /// step.
        /// </summary>
        private Vector dragMoverStart;
        /// <summary>
        /// The colour in use before btn_MoHu2_Click switched to the color88 background;
        /// btn_MoHu_Click restores it.
        /// </summary>
        private Brush tempBrush;
        /// <summary>
        /// Set once by btn_Scale_Click, which ignores every later click. After it is set, finished
        /// fade animations leave their element at opacity 0 instead of 1.
        /// </summary>
        private bool isScaled = false;
        bool _disposed = false;
        /// <summary>
        /// Chooses the plain rectangle style. Such rectangles get Order -1, no number label,
        /// opacity 0.95, and btn_MoHu2 checked. btn_MoHu2_Click sets it. btn_MoHu_Click and
        /// btn_DrawPolygon_Click clear it, and selecting a shape copies its style into it.
        /// </summary>
        private bool isClearBg = false;
        /// <summary>
        /// The background colour string from IniData. btn_Save_Click copies it into the output only
        /// when it is not empty.
        /// </summary>
        private string backgroundColor = "";
        /// <summary>
        /// The number of items IniData loaded. Undo stops once the history shrinks back to this
        /// count, so loaded items can't be undone. It stays -1 when nothing was loaded, and the
        /// check only applies to values above zero.
        /// </summary>
        private int baseObjectCount = -1;
        /// <summary>
        /// The Order value of the last shape played, or -1 before the first play. PlayShowModel
        /// moves it from -1 to 1 and then up by one; PlayShowModelBack moves it down.
        /// </summary>
        private int indexPlay = -1;
        /// <summary>
        /// The pixels moved per arrow-key press in Window_PreviewKeyDown.
        /// </summary>
        private int moveStepLength = 3;
        /// <summary>
        /// Running fade storyboards keyed by element Name. Each storyboard removes itself when it
        /// completes. The last PlayShowModel call and each PlayShowModelBack call stop whatever is
        /// still listed and clear the dictionary.
        /// </summary>
        private ConcurrentDictionary<string, Storyboard> storyDic = new ConcurrentDictionary<string, Storyboard>();
        /// <summary>
        /// The constructor does all event wiring in code, and MaskProWindow_Closed undoes it in the
        /// same groups.
        /// </summary>
        public MaskProWindow()
        {
            InitializeComponent();
            DataContext = maskProViewModel;
            mainCanvas.EditingMode = InkCanvasEditingMode.None;
            this.Closed += MaskProWindow_Closed;
            this.Loaded += MaskWindow_Loaded;
            /*
              只有快捷键在绘制事件之前发生，快捷键才有效果
            */
            this.PreviewKeyDown += MaskWindow_PreviewKeyDown;


            globalClick = new GlobalHandler();
            // The WinForms application keeps a reference to the filter it is given, so Closed must
            // remove it, or the filter and its handler outlive the window.
            System.Windows.Forms.Application.AddMessageFilter(this.globalClick);
            //用户点击左键
            this.globalClick.WhenUserDragedHandler += UserClickLeftButton;
            /*
             MainCanvas是放到背景上面的，触发背景相关操作事件调用MaskWindow_PreviewMouseLeftButtonDown方法，触发mainCanvas的事件调用MainCanvas_MouseLeftButtonDown方法
            */
            this.PreviewMouseLeftButtonDown += MaskWindow_PreviewMouseLeftButtonDown;
            // The window-level preview handlers see every click before mainCanvas does. That is
            // how presses on the dimmed mainPath, which lies outside the canvas, can start or move
            // the region.
            this.PreviewMouseMove += MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp1;

            mainCanvas.MouseLeftButtonDown += MainCanvas_MouseLeftButtonDown;
            mainCanvas.SelectionMoving += MainCanvas_SelectionMoving;
            mainCanvas.SelectionResizing += MainCanvas_SelectionResizing;
            mainCanvas.IsManipulationEnabled = true;

            mainCanvas.SelectionChanged += MainCanvas_SelectionChanged;
            mainCanvas.PreviewMouseLeftButtonDown += MainCanvas_PreviewMouseLeftButtonDown;

            // WhenPointControlMovedHandler is static, so it outlives the window. Removing before
            // adding keeps this instance from subscribing twice, and Closed removes it again.
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            PointControl.WhenPointControlMovedHandler += UserDragMove;
        }

        /// <summary>
        /// Releases everything the constructor subscribed, including the static PointControl event
        /// and the global message filter, which would otherwise keep the window reachable after it
        /// closes.
        /// </summary>
        private void MaskProWindow_Closed(object sender, EventArgs e)
        {
            this.Loaded -= MaskWindow_Loaded;
            this.PreviewKeyDown -= MaskWindow_PreviewKeyDown;
            // Removes the filter before the field is set to null.
            System.Windows.Forms.Application.RemoveMessageFilter(this.globalClick);
            //用户点击左键
            this.globalClick.WhenUserDragedHandler -= UserClickLeftButton;
            this.globalClick = null;


            this.PreviewMouseLeftButtonDown -= MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp -= MaskWindow_PreviewMouseLeftButtonUp1;


            mainCanvas.MouseLeftButtonDown -= MainCanvas_MouseLeftButtonDown;
            mainCanvas.SelectionMoving -= MainCanvas_SelectionMoving;
            mainCanvas.SelectionResizing -= MainCanvas_SelectionResizing;
            mainCanvas.SelectionChanged -= MainCanvas_SelectionChanged;
            mainCanvas.PreviewMouseLeftButtonDown -= MainCanvas_PreviewMouseLeftButtonDown;

            PointControl.WhenPointControlMovedHandler -= UserDragMove;
        }

        /// <summary>
        /// Reacts to InkCanvas selection. A selection is refused, and at once cleared, in show
        /// mode, while the polygon tool is active, or while a polygon is open for editing.
        /// Otherwise the newest live model of the last selected element sets the toolbar toggles to
        /// that shape's kind. Rectangles are then also marked selected and their kind is remembered
        /// for later restoring; polygons return before that.
        /// </summary>
        private void MainCanvas_SelectionChanged(object sender, EventArgs e)
        {
            /*
             用户选择某一个绘制的矩形区域
            */
            if (maskProViewModel.IsShowMode || UserOperate == UserDrawOpreateType.SpotPolygon || mainCanvas.DataModels.Count > 0)
            {
                // Passing null for both collections clears the canvas selection.
                mainCanvas.Select(null, null);
                return;
            }
            var selectedImages = mainCanvas.GetSelectedElements();

            if (selectedImages.Count > 0)
            {
                // Only the last selected element is considered; its Name links it to a history
                // entry.
                var rectangle = selectedImages.Last() as FrameworkElement;

                if (rectangle == null || string.IsNullOrEmpty(rectangle.Name))
                {
                    return;
                }
                var selectMoedel = UserPaintObjects.Where(m => m.IsVisivile && m.VisualObject != null && m.IsRemoved == false && m.VisualObject.Name == rectangle.Name).FirstOrDefault();
                if (selectMoedel != null)
                {
                    Console.WriteLine($"序号：{selectMoedel.Order}");
                }
                if (selectMoedel != null)
                {
                    // For rectangles, btn_MoHu shows the numbered style and btn_MoHu2 the plain
                    // style. isClearBg follows the shape, so the next rectangle drawn uses the
                    // same style as the one just selected.
                    if (selectMoedel.UserOperate == UserDrawOpreateType.ShapeRect)
                    {
                        btn_operate.IsChecked = true;
                        optionBorder.Visibility = Visibility.Visible;
                        btn_DrawPolygon.IsChecked = false;
                        btn_MoHu.IsChecked = selectMoedel.IsShowRect;
                        isClearBg = !selectMoedel.IsShowRect;
                        btn_MoHu2.IsChecked = isClearBg;
                    }
                    else if (selectMoedel.UserOperate == UserDrawOpreateType.SpotPolygon || selectMoedel.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                    {
                        btn_operate.IsChecked = true;
                        optionBorder.Visibility = Visibility.Visible;
                        btn_MoHu.IsChecked = false;
                        btn_MoHu2.IsChecked = false;
                        btn_DrawPolygon.IsChecked = true;
                        return;
                    }
                    // Only rectangles reach here. ReStorePath closes any polygon still being
                    // edited before work on the selection continues.
                    selectMoedel.IsSelected = true;
                    tempDrawOperateType = selectMoedel.UserOperate;
                    userEditingMode = InkCanvasEditingMode.None;
                    ReStorePath();
                }
            }
        }
        /// <summary>
        /// Each resize event from the InkCanvas appends a ModifySize copy holding the new bounds,
        /// so one resize gesture can leave several entries. Undo removes the newest entry and
        /// rebuilds size and position from the entry named by its SourceId. Polygons are refused by
        /// cancelling the event, because their geometry lives in vertex data that this path does
        /// not rescale.
        /// </summary>
        private void MainCanvas_SelectionResizing(object sender, InkCanvasSelectionEditingEventArgs e)
        {
            if (UserOperate == UserDrawOpreateType.SpotPolygon)
            {
                return;
            }
            var newPoint = e.NewRectangle.Location;
            Vector start = new Vector(e.OldRectangle.Location.X, e.OldRectangle.Location.Y);


            var tempVector = Vector.Subtract(new Vector(newPoint.X, newPoint.Y), start);
            Console.WriteLine($"MainCanvas_SelectionResizing:offset{tempVector}");
            Console.WriteLine($"OldRectangle:{e.OldRectangle} NewRectangle:{e.NewRectangle}");
            //size改变时，该图形的生命周期结束，视图上重新生成图形。
            VisualObjectModel model = null;
            // Takes the first selected Rectangle whose newest visible entry has a SolidColorBrush.
            // Other selected elements are ignored.
            foreach (var stroke in mainCanvas.GetSelectedElements())
            {
                var rectangle = stroke as Rectangle;
                if (rectangle != null)
                {
                    //找到对应的图形
                    var finalModel = UserPaintObjects.Where(m => m.VisualObject != null && m.IsVisivile == true && m.VisualObject.Name == rectangle.Name).LastOrDefault();

                    if (finalModel != null && finalModel.Brush != null && finalModel.Brush is SolidColorBrush)
                    {
                        model = finalModel;
                        //用户重新调整时，需要新增移动记录
                        break;
                    }
                }
            }
            if (model == null || model.VisualObject == null)
            {
                return;
            }
            if (model.UserOperate == UserDrawOpreateType.SpotPolygon || model.OriUserOperate == UserDrawOpreateType.SpotPolygon)
            {
                // Cancelling keeps the InkCanvas from stretching the Path. Polygons are changed
                // only by vertex editing.
                e.Cancel = true;
                return;
            }
            //生成一个新的图形，视图上生成
            VisualObjectModel newModel = model.CopyModel();
            newModel.Brush = model.Brush;
            newModel.IsPagePointHasValue = false;
            // For example, NewRectangle X=10, Y=20, Width=30, Height=40 gives Start (10,20) and
            // End (40,60).
            newModel.Start = new Point(e.NewRectangle.X, e.NewRectangle.Y);
            newModel.End = new Point(newModel.Start.X + e.NewRectangle.Width, newModel.Start.Y + e.NewRectangle.Height);

            //同步移动标号
            if (newModel.IsShowRect && newModel.ShowOrder != null)
            {
                newModel.ShowOrder.SetValue(InkCanvas.LeftProperty, newModel.Start.X + 1);
                newModel.ShowOrder.SetValue(InkCanvas.TopProperty, newModel.Start.Y + 1);
            }

            // The copy is marked as a size change, so undo takes the ModifySize branch.
            newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifySize;
            UserPaintObjects.Add(newModel);
        }

        /// <summary>
        /// Like the resize handler, but for moves. The offset is the new selection location minus
        /// the old one, so old (10,20) and new (15,18) shift the copy by (5,-2). Polygons are
        /// shifted in place through UpdatePolygonData and get no history entry, so a polygon move
        /// can't be undone.
        /// </summary>
        private void MainCanvas_SelectionMoving(object sender, InkCanvasSelectionEditingEventArgs e)
        {
            if (UserOperate == UserDrawOpreateType.SpotPolygon)
            {
                return;
            }
            var newPoint = e.NewRectangle.Location;
            Vector start = new Vector(e.OldRectangle.Location.X, e.OldRectangle.Location.Y);


            var tempVector = Vector.Subtract(new Vector(newPoint.X, newPoint.Y), start);
            Console.WriteLine($"MainCanvas_SelectionMoving:offset{tempVector}");
            Console.WriteLine($"OldRectangle:{e.OldRectangle} NewRectangle:{e.NewRectangle}");
            //size改变时，该图形的生命周期结束，视图上重新生成图形。
            VisualObjectModel model = null;
            foreach (var stroke in mainCanvas.GetSelectedElements())
            {
                var rectangle = stroke as FrameworkElement;
                if (rectangle != null)
                {
                    //找到对应的图形
                    var finalModel = UserPaintObjects.Where(m => m.VisualObject != null && m.IsVisivile == true && m.VisualObject.Name == rectangle.Name).LastOrDefault();

                    if (finalModel != null && finalModel.Brush != null && finalModel.Brush is SolidColorBrush)
                    {
                        model = finalModel;
                        //用户重新调整时，需要新增移动记录
                        break;
                    }
                }
            }
            if (model == null || model.VisualObject == null)
            {
                return;
            }
            if (model.UserOperate == UserDrawOpreateType.SpotPolygon || model.OriUserOperate == UserDrawOpreateType.SpotPolygon)
            {
                // isUpdateVisual stays false here because the InkCanvas already repositions the
                // Path itself while moving the selection.
                UpdatePolygonData(model, tempVector);
                return;
            }
            //生成一个新的图形，视图上生成
            VisualObjectModel newModel = model.CopyModel();
            newModel.Brush = model.Brush;
            newModel.IsPagePointHasValue = false;
            // Both corners shift by the same vector, so the size is kept.
            newModel.Start = new Point(newModel.Start.X + tempVector.X, newModel.Start.Y + tempVector.Y);
            newModel.End = new Point(newModel.End.X + tempVector.X, newModel.End.Y + tempVector.Y);

            //同步移动标号
            if (newModel.IsShowRect && newModel.ShowOrder != null)
            {
                newModel.ShowOrder.SetValue(InkCanvas.LeftProperty, newModel.Start.X + 1);
                newModel.ShowOrder.SetValue(InkCanvas.TopProperty, newModel.Start.Y + 1);
            }

            newModel.UserHistoryOperate = UserHistoryOperateEnum.MoveRect;

            UserPaintObjects.Add(newModel);
        }
        /// <summary>
        /// Shifts a polygon's bounding Start/End and every stored vertex by the vector. Vertices
        /// are kept in screen coordinates, which is why the label position is converted back with
        /// PointFromScreen from the first vertex. Each vertex's IsPagePointHasValue is cleared to
        /// mark its page coordinates as stale. Non-polygon models are left untouched.
        /// </summary>
        private void UpdatePolygonData(VisualObjectModel model, Vector tempVector, bool isUpdateVisual = false)
        {
            if (model == null)
            {
                return;
            }
            if (model.UserOperate == UserDrawOpreateType.SpotPolygon || model.OriUserOperate == UserDrawOpreateType.SpotPolygon)
            {
                model.Start = new Point(model.Start.X + tempVector.X, model.Start.Y + tempVector.Y);
                model.End = new Point(model.End.X + tempVector.X, model.End.Y + tempVector.Y);
                if (isUpdateVisual)
                {
                    // Only when the caller moves the element itself; an InkCanvas selection move
                    // places it already.
                    model.VisualObject.SetValue(InkCanvas.LeftProperty, model.Start.X);
                    model.VisualObject.SetValue(InkCanvas.TopProperty, model.Start.Y);
                }

                foreach (PolygonPointModel item in model.PagePoint)
                {
                    item.PointX = item.PointX + tempVector.X;
                    item.PointY = item.PointY + tempVector.Y;
                    item.IsPagePointHasValue = false;
                }
                if (model.IsShowRect && model.ShowOrder != null)
                {
                    // The order label sits one pixel inside the first vertex, matching the
                    // placement in AddIrregularPolygon.
                    var singlePoint = model.PagePoint.First();
                    Point offsetPoin = mainCanvas.PointFromScreen(new Point(singlePoint.PointX, singlePoint.PointY));
                    model.ShowOrder.SetValue(InkCanvas.LeftProperty, offsetPoin.X + 1);
                    model.ShowOrder.SetValue(InkCanvas.TopProperty, offsetPoin.Y + 1);
                }
            }
        }

        /// <summary>
        /// Starts a shape drag. The press position seeds the incremental offsets, and temModel is
        /// cleared so this drag creates its own copy.
        /// </summary>
        private void ControlDragBehavior2_DragBegun(object sender, MouseEventArgs e)
        {
            var position = e.GetPosition(rootCanvas);
            vectorDragStart = new Vector(position.X, position.Y);
            temModel = null;
        }

        /// <summary>
        /// Ends a shape drag. A rectangle drag appends its single MoveRect copy to the history.
        /// Polygon drags were applied in place during Dragging, so they add nothing.
        /// </summary>
        private void ControlDragBehavior2_DragFinished(object sender, MouseEventArgs e)
        {
            var rectangle = e.Source as FrameworkElement;
            if (rectangle == null || string.IsNullOrEmpty(rectangle.Name))
            {
                return;
            }
            if (temModel != null)
            {
                // Polygons never get a temModel copy, so this branch is reached only if one was
                // set another way; the copy is simply dropped.
                if (temModel.UserOperate == UserDrawOpreateType.SpotPolygon || temModel.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                {
                    temModel = null;
                    return;
                }
                temModel.UserHistoryOperate = UserHistoryOperateEnum.MoveRect;
                UserPaintObjects.Add(temModel);
                temModel = null;
            }
        }

        /// <summary>
        /// Handles each mouse step of a MouseDragElementBehavior drag on a shape. The offset is
        /// measured from the previous step: a move from (100,100) to (104,97) gives (4,-3). On the
        /// first step the newest live entry for the element is looked up. Polygons are moved in
        /// place at once. For other shapes a copy is made, and all later steps move that copy and
        /// its visual, label included.
        /// </summary>
        private void ControlDragBehavior2_Dragging(object sender, MouseEventArgs e)
        {
            var rectangle = e.Source as FrameworkElement;
            if (rectangle == null || string.IsNullOrEmpty(rectangle.Name))
            {
                return;
            }
            Point point = e.GetPosition(rootCanvas);
            Vector current = new Vector(point.X, point.Y);

            // Overwriting the start after each step is what keeps the offset incremental.
            var tempVector = Vector.Subtract(current, vectorDragStart);
            vectorDragStart = current;

            if (temModel == null)
            {
                var originModel = UserPaintObjects.Where(v => v.VisualObject != null && v.IsVisivile == true && v.IsRemoved == false && v.VisualObject.Name == rectangle.Name).LastOrDefault();
                if (originModel == null)
                {
                    return;
                }
                // When the model is a polygon, temModel stays null, so every step repeats this
                // lookup and moves the polygon directly.
                if (originModel.UserOperate == UserDrawOpreateType.SpotPolygon || originModel.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                {
                    //是多边形区域的话，无需生成新的view
                    UpdatePolygonData(originModel, tempVector, true);
                    return;
                }
                // The copy gets the original brush and stale page coordinates because its position
                // no longer matches the saved page position.
                temModel = originModel.CopyModel();
                temModel.Brush = originModel.Brush;
                temModel.IsPagePointHasValue = false;
            }
            temModel.Start = new Point(temModel.Start.X + tempVector.X, temModel.Start.Y + tempVector.Y);
            temModel.End = new Point(temModel.End.X + tempVector.X, temModel.End.Y + tempVector.Y);

            temModel.VisualObject.SetValue(InkCanvas.LeftProperty, temModel.Start.X);
            temModel.VisualObject.SetValue(InkCanvas.TopProperty, temModel.Start.Y);

            //同步移动标号
            if (temModel.IsShowRect && temModel.ShowOrder != null)
            {
                temModel.ShowOrder.SetValue(InkCanvas.LeftProperty, temModel.Start.X + 1);
                temModel.ShowOrder.SetValue(InkCanvas.TopProperty, temModel.Start.Y + 1);
            }

            temModel.UserHistoryOperate = UserHistoryOperateEnum.MoveRect;
            e.Handled = true;
        }

        /// <summary>
        /// Runs before the canvas's own click handling and has two separate jobs. If a shape was
        /// selected and the canvas now has none selected, it drops all selection marks and restores
        /// the earlier tool and editing mode; while a polygon is open for editing the tool becomes
        /// None. Otherwise, in Eraser mode, it finds the shape under the click, hides it, records a
        /// DeleteObject copy and renumbers the labels.
        /// </summary>
        private void MainCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point point = this.PointToScreen(e.GetPosition(this));
            if (isSelected && mainCanvas.GetSelectedElements().Count == 0)
            {
                //用户取消区域块的选择时，回归前状态
                isSelected = false;
                foreach (var item in UserPaintObjects.Where(v => v.IsSelected == true))
                {
                    item.IsSelected = false;
                }
                // While a polygon is open for editing, the tool stays None so clicks don't draw
                // over it.
                UserOperate = mainCanvas.DataModels.Count > 0 ? UserDrawOpreateType.None : this.tempDrawOperateType;
                mainCanvas.EditingMode = this.userEditingMode;
                mainCanvas.Cursor = Cursors.Arrow;
            }
            //橡皮擦
            else if (UserOperate == UserDrawOpreateType.Eraser)
            {
                // The click is converted to screen coordinates once and then mapped into each
                // child, because children can sit at different offsets inside the canvas.
                VisualObjectModel usermodel = null;

                //辨认被选中图像
                foreach (FrameworkElement element in mainCanvas.Children)
                {
                    // Children are checked in collection order, and the first child that reports a
                    // hit decides the outcome.
                    Point pointOnEle = element.PointFromScreen(point);

                    var chr = element.InputHitTest(pointOnEle) as FrameworkElement;

                    if (chr != null)
                    {
                        // For a text box, InputHitTest returns an element inside its template.
                        // Climbing five parents is expected to reach the TextBox itself; if it
                        // does not, this child is skipped.
                        if (chr.GetType().Name.StartsWith("textbox", StringComparison.OrdinalIgnoreCase))
                        {
                            var element2 = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(chr)))));
                            if (!(element2 is TextBox))
                            {
                                continue;
                            }
                            var textBox = element2 as TextBox;
                            if (textBox == null || string.IsNullOrEmpty(textBox.Name))
                            {
                                continue;
                            }

                            usermodel = UserPaintObjects.Where(v => v.VisualObject != null && v.VisualObject.Name == textBox.Name && v.IsVisivile).LastOrDefault();
                            if (usermodel != null)
                            {
                                break;
                            }
                            else
                            {
                                // A hit whose element has no visible history entry ends the whole
                                // handler; later children are not tried.
                                return;
                            }
                        }
                        else
                        {
                            // A hit on a number label finds its shape too, because the label's
                            // Name is compared as well.
                            usermodel = UserPaintObjects.Where(v => v.IsVisivile && v.VisualObject != null && (v.VisualObject.Name == chr.Name || (v.ShowOrder != null && v.ShowOrder.Name == chr.Name))).LastOrDefault();
                            if (usermodel != null)
                            {
                                break;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }

                // No child was hit, or none had a matching entry, so nothing is erased.
                if (usermodel == null)
                {
                    return;
                }

                // The original entry is hidden and marked removed rather than deleted, so undo can
                // bring it back through the copy's SourceId.
                usermodel.IsRemoved = true;
                usermodel.VisualObject.Visibility = Visibility.Collapsed;
                int removeOrder = -1;
                if (usermodel.IsShowRect && usermodel.ShowOrder != null)
                {
                    usermodel.ShowOrder.Visibility = Visibility.Collapsed;
                    removeOrder = usermodel.Order;
                }
                // The copy carries the DeleteObject tag for undo. This path does not mark the copy
                // as removed, unlike the Delete key path.
                var model = usermodel.CopyModel();

                model.UserHistoryOperate = UserHistoryOperateEnum.DeleteObject;
                UserPaintObjects.Add(model);
                //重排其它标号
                if (removeOrder > 0)
                {
                    // Closes the gap in numbering. Every live numbered entry whose Order is at or
                    // above the removed one moves down by one. For example, labels 1,2,3,4 with 2
                    // erased become 1,2,3. The erased entry is skipped because it is now marked
                    // removed.
                    var orderIndex = 0;
                    foreach (var item in UserPaintObjects)
                    {
                        if (!item.IsShowRect || item.IsRemoved || item.IsVisivile == false)
                        {
                            continue;
                        }
                        if (item.Order < removeOrder)
                        {
                            orderIndex++;
                        }
                        else
                        {
                            item.Order = item.Order - 1;
                            orderIndex++;
                            item.ShowOrder.Text = $"{item.Order}";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs once the window has its size. The toolbar stays hidden in edit mode until a region
        /// is chosen. mainPath first covers the whole window with no hole. The ink pen is then set
        /// up, and btn_MoHu_Click selects the numbered-rectangle tool so that drawing can start at
        /// once.
        /// </summary>
        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!maskProViewModel.IsShowMode)
            {
                toolBar.Visibility = Visibility.Hidden;
            }
            // oriRectGeometry is 100 pixels taller than the window. Every later hole is cut out of
            // this rectangle.
            oriRectGeometry = new RectangleGeometry();
            oriRectGeometry.Rect = new Rect(new Point(0, 0), new Point(this.ActualWidth, this.ActualHeight + 100));
            mainPath.Data = oriRectGeometry;
            mainCanvas.ForceCursor = true;
            //初始化画笔
            SetDrawingAttributes();
            btn_MoHu_Click(null, null);
        }

        /// <summary>
        /// Receives drag messages from the global filter. While a region is being selected, it
        /// moves the free corner to the cursor and redraws the hole and the toolbar position live.
        /// It does nothing in show mode or once the region is completed.
        /// </summary>
        private void UserClickLeftButton(object sender, MouseEventArgs e)
        {
            var str = "";
            if (e.Source != null)
            {
                str = e.Source.GetType().Name;
            }
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            //绘制完毕选择区域后
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                Point startPoint = this.drawRectStartPoint;
                drawRectEndPoint = e.GetPosition(mainCanvas);

                //右键单击
                if (drawRectEndPoint.X == 7 && drawRectEndPoint.Y == 7)
                {
                    // A cursor position of exactly (7,7) is skipped, leaving the rectangle as it
                    // was.
                    return;
                }
                // Rect accepts the corners in any order, so dragging up or left still gives a
                // valid rectangle here; the corners are only normalised on button up.
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);
            }
        }
        /// <summary>
        /// 点击绘制区域事件
        /// </summary>
        private void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Canvas-level click. Polygon double clicks and clicks while a polygon is open are
            // handled first, and clicks while a shape is selected are ignored. In ShapeRect mode a
            // press starts a new 1x1 rectangle that MaskWindow_PreviewMouseMove1 then stretches.
            // In None or Move mode, clicking a numbered rectangle toggles a dark grey selection
            // border on it. Any exception is swallowed, so a failed click simply has no further
            // effect.
            if (ProcessPloygon(e))
            {
                return;
            }
            if (isSelected)
            {
                return;
            }
            // Marks the press as inside the canvas, so mainPath_MouseMove won't also drag the
            // whole region; button up clears it.
            isClickInInkCanvas = true;
            try
            {
                if (maskProViewModel.IsShowMode)
                {
                    return;
                }
                var pointOnCanvas = e.GetPosition(mainCanvas);

                // Only clicks strictly inside the region count. A click on the border or outside,
                // for example at X=0 or X=Width, is dropped.
                if (pointOnCanvas.X <= 0)
                {
                    return;
                }
                if (pointOnCanvas.X >= drawRect.Rect.Width)
                {
                    return;
                }
                if (pointOnCanvas.Y <= 0)
                {
                    return;
                }
                if (pointOnCanvas.Y >= drawRect.Rect.Height)
                {
                    return;
                }
                var pointOnCanvas2 = new Point(pointOnCanvas.X + 1, pointOnCanvas.Y + 1);
                visualObjectModel = null;
                //点击鼠标时，再次选中绘制区域，则说明用户需要重新绘制区域
                var isHasAdd = false;
                if (UserOperate == UserDrawOpreateType.ShapeRect)
                {
                    // The new number is one more than the count of live numbered entries. For
                    // example, three visible numbered shapes make the new one number 4.
                    // Plain-style rectangles get -1 and no label.
                    var orderCount = UserPaintObjects.Where(v => v.IsShowRect && v.IsVisivile && v.IsRemoved == false).Count();
                    if (!isClearBg)
                    {
                        orderCount++;
                    }
                    visualObjectModel = new VisualObjectModel();

                    visualObjectModel.UserOperate = UserDrawOpreateType.ShapeRect;
                    // The same guid suffix links the entry ID ("visual_") and the element Name
                    // ("rect_"); the Name is what later lookups compare.
                    visualObjectModel.Order = isClearBg ? -1 : orderCount;
                    visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.DrawRect;
                    var guidStr = Guid.NewGuid().ToString("N");
                    visualObjectModel.ID = "visual_" + guidStr;
                    visualObjectModel.Start = new Point(pointOnCanvas.X, pointOnCanvas.Y);
                    visualObjectModel.End = new Point(pointOnCanvas2.X, pointOnCanvas2.Y);
                    visualObjectModel.Brush = maskProViewModel.SelectedColor;
                    // The rectangle starts at 1x1 pixels. Mouse moves grow it, and button up
                    // removes it if it stays under 4 square pixels.
                    Rectangle rectangleBlock = new Rectangle();
                    // Only the drag behaviour is attached now. Hover and click handlers are added
                    // on button up, once the rectangle has proven large enough.
                    AddDragAction(rectangleBlock);
                    rectangleBlock.Name = "rect_" + guidStr;
                    rectangleBlock.Width = 1;
                    rectangleBlock.Height = 1;
                    // Plain-style rectangles are more opaque (0.95) than numbered ones (0.7).
                    rectangleBlock.Opacity = isClearBg ? 0.95 : 0.7;
                    rectangleBlock.Fill = maskProViewModel.SelectedColor;
                    rectangleBlock.StrokeThickness = maskProViewModel.LineWidth;

                    rectangleBlock.Stroke = maskProViewModel.SelectedColor;
                    mainCanvas.Children.Add(rectangleBlock);
                    // Both placements choose the smaller coordinate, so the top-left corner is
                    // correct whichever way the points are ordered.
                    rectangleBlock.SetValue(InkCanvas.TopProperty, pointOnCanvas.Y > pointOnCanvas2.Y ? pointOnCanvas2.Y : pointOnCanvas.Y);
                    rectangleBlock.SetValue(InkCanvas.LeftProperty, pointOnCanvas.X > pointOnCanvas2.X ? pointOnCanvas2.X : pointOnCanvas.X);
                    visualObjectModel.VisualObject = rectangleBlock;
                    // Numbered rectangles get a red label placed one pixel inside their top-left
                    // corner, showing the Order value.
                    if (!isClearBg)
                    {
                        //添加序号
                        TextBlock tbOrder = new TextBlock()
                        {
                            MinWidth = 20,
                            Background = new SolidColorBrush(System.Windows.Media.Colors.Red),
                            FontWeight = FontWeight.FromOpenTypeWeight(2),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlignment = TextAlignment.Center,
                            FontSize = FontSize,
                            Text = $"{visualObjectModel.Order}"
                        };
                        visualObjectModel.ShowOrder = tbOrder;
                        mainCanvas.Children.Add(tbOrder);
                        tbOrder.SetValue(InkCanvas.TopProperty, pointOnCanvas.Y > pointOnCanvas2.Y ? pointOnCanvas2.Y + 1 : pointOnCanvas.Y + 1);
                        tbOrder.SetValue(InkCanvas.LeftProperty, pointOnCanvas.X > pointOnCanvas2.X ? pointOnCanvas2.X + 1 : pointOnCanvas.X + 1);
                        tbOrder.Opacity = 0.9;
                    }

                    //添加历史记录
                    UserPaintObjects.Add(visualObjectModel);
                    isHasAdd = true;
                    return;
                }
                else if (UserOperate == UserDrawOpreateType.None || UserOperate == UserDrawOpreateType.Move)
                {
                    //获取用户点击的对象
                    Rectangle rectangleBlock = e.OriginalSource as Rectangle;
                    // Only a click directly on a Rectangle can toggle a border.
                    if (rectangleBlock == null)
                    {
                        return;
                    }
                    // This lookup assumes every entry has a VisualObject; the catch below absorbs
                    // any failure.
                    var originModel = UserPaintObjects.Where(v => v.VisualObject.Name == rectangleBlock.Name).FirstOrDefault();
                    if (originModel == null || !originModel.IsShowRect)
                    {
                        //尝试定位不到该对象时不做任何操作
                        return;
                    }
                    // Clears the border from every other selected rectangle first, so at most one
                    // keeps a highlight.
                    ClearRectBorder(rectangleBlock.Name);
                    // Toggles the highlight: a first click adds a 2-pixel dark grey stroke and a
                    // second click removes it.
                    if (!originModel.IsSelected)
                    {
                        rectangleBlock.StrokeThickness = 2;
                        rectangleBlock.Stroke = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                        originModel.IsSelected = true;
                    }
                    else
                    {
                        rectangleBlock.StrokeThickness = 0;
                        originModel.IsSelected = false;
                        rectangleBlock.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    }
                }
            }
            catch
            {
            }
        }

        private void ReStorePath()
        {
            // Closes polygon editing. Each DataModel in mainCanvas.DataModels becomes, or updates,
            // a Path shape through AddIrregularPolygon, and the vertex handles are removed. The
            // polygon state is then reset and the tool set to None. With nothing to close it
            // returns before changing UserOperate. Tool changes, selection, undo, scaling and
            // saving all call it first, so no half-edited polygon is left.
            lock (PolygonLocker)
            {
                if (mainCanvas.DataModels.Count <= 0)
                {
                    return;
                }

                foreach (var item in mainCanvas.DataModels)
                {
                    AddIrregularPolygon(item);
                }
                // The list is emptied only after every polygon has been converted; the next
                // ShowAsPointControl or vertex click starts fresh.
                mainCanvas.DataModels.Clear();
                mainCanvas.CurrentId = "";
                dataModel = null;
                mainCanvas.InvalidateVisual();
                // After a polygon is closed, the tool is None, so the next click neither adds
                // vertices nor draws.
                UserOperate = UserDrawOpreateType.None;
                mainCanvas.IsDrawNewPoint = false;
            }
        }
        /// <summary>
        /// Turns a set of vertex handles into a filled Path. It reuses the Path of the newest live
        /// numbered entry with the same name, or else creates a new entry with the next number. The
        /// Path is placed at the top-left corner of the vertices' bounding box and its geometry is
        /// made relative to that corner. For example, vertices (10,20), (50,20) and (30,60) give a
        /// Path at (10,20), 40 wide and 40 high, with points (0,0), (40,0) and (20,40).
        /// </summary>
        private void AddIrregularPolygon(DataModel dataModel)
        {
            if (dataModel == null)
            {
                return;
            }
            var userModel = UserPaintObjects.Where(m => m.VisualObject.Name == dataModel.Name && m.IsVisivile == true && !m.IsRemoved && m.IsShowRect).LastOrDefault();
            Path path = null;
            // A new polygon joins the history at once, tagged DrawRect, so one undo removes it
            // entirely.
            if (userModel == null)
            {
                var orderCount = UserPaintObjects.Where(v => v.IsShowRect && v.IsVisivile && v.IsRemoved == false).Count();
                if (!isClearBg)
                {
                    orderCount++;
                }
                userModel = new VisualObjectModel();
                path = new System.Windows.Shapes.Path();
                path.Name = dataModel.Name;

                userModel.ID = dataModel.ID;
                UserPaintObjects.Add(userModel);
                userModel.Order = orderCount;
                userModel.UserOperate = UserDrawOpreateType.SpotPolygon;
                userModel.UserHistoryOperate = UserHistoryOperateEnum.DrawRect;

                userModel.Brush = maskProViewModel.SelectedColor;
                userModel.LineWidth = maskProViewModel.LineWidth;
                path.MouseEnter += RectangleBlock_MouseEnter;
                path.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
                path.MouseLeave += VisualObject_MouseLeave;
                userModel.VisualObject = path;
                AddDragAction(path);
            }
            else
            {
                path = userModel.VisualObject as Path;
            }
            double minx = 0;
            // Despite the names, miny holds the smallest X of the vertices and minx the largest X.
            double miny = dataModel.PointControls.Min(p => p.ControlPoint.X);

            double minY = dataModel.PointControls.Min<DragPointControl>(p => p.ControlPoint.Y);
            double maxY = dataModel.PointControls.Max<DragPointControl>(p => p.ControlPoint.Y);
            minx = dataModel.PointControls.Max<DragPointControl>(p => p.ControlPoint.X);

            // Start and End span the vertex bounding box in canvas coordinates; later moves and
            // undo shift these two points.
            userModel.Start = new Point(miny, minY);
            userModel.End = new Point(minx, maxY);

            path.Opacity = 0.7;
            path.Fill = userModel.Brush;
            path.StrokeThickness = userModel.LineWidth;
            path.Stroke = userModel.Brush;
            // The size comes from the bounding box: largest X minus smallest X, and largest Y
            // minus smallest Y.
            path.Width = Math.Abs(minx - miny);
            path.Height = Math.Abs(maxY - minY);
            if (!mainCanvas.Children.Contains(path))
            {
                mainCanvas.Children.Add(path);
            }
            path.SetValue(InkCanvas.TopProperty, userModel.Start.Y);
            path.SetValue(InkCanvas.LeftProperty, userModel.Start.X);

            // points collects vertices relative to the Path's top-left corner for the geometry.
            // PagePoint collects the same vertices in screen coordinates, along with the page data
            // the handle carried.
            List<Point> points = new List<Point>();
            //临时保存界面坐标点
            userModel.PagePoint = new List<PolygonPointModel>();
            foreach (var item in dataModel.PointControls.ToList())
            {
                // Subtracting the box corner makes the geometry relative to the Path's own
                // position.
                points.Add(new Point(item.ControlPoint.X - miny, item.ControlPoint.Y - minY));

                // Each handle leaves the canvas as soon as it is recorded; the DataModel still
                // holds it until ReStorePath clears the list.
                mainCanvas.Children.Remove(item);
                PolygonPointModel pointModel = new PolygonPointModel();
                pointModel.CurrentPageIndex = item.CurrentPageIndex;
                pointModel.IsPagePointHasValue = item.IsPagePointHasValue;
                pointModel.PagePointX = item.PagePointX;
                pointModel.PagePointY = item.PagePointY;
                // Vertices are stored as screen points, which keeps them valid when the canvas
                // itself moves with the region.
                var screenPoint = mainCanvas.PointToScreen(item.ControlPoint);
                pointModel.PointX = screenPoint.X;
                pointModel.PointY = screenPoint.Y;
                userModel.PagePoint.Add(pointModel);
            }
            mainCanvas.InvalidateVisual();
            // GetPathFromPoints builds the geometry from the relative points, and GetPathString
            // below turns it into the stored string that ShowAsPointControl parses.
            var pathGeometry = this.mainCanvas.GetPathFromPoints(points);
            path.Data = pathGeometry;


            // The label is created once and reused afterwards. It is placed one pixel inside the
            // first vertex and shows the current Order.
            if (userModel.IsShowRect)
            {
                TextBlock tbOrder = null;
                if (userModel.ShowOrder == null)
                {

                    tbOrder = new TextBlock()
                    {
                        MinWidth = 20,
                        Background = new SolidColorBrush(System.Windows.Media.Colors.Red),
                        FontWeight = FontWeight.FromOpenTypeWeight(2),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        TextAlignment = TextAlignment.Center,
                        FontSize = FontSize,
                    };
                    userModel.ShowOrder = tbOrder;
                }
                else
                {
                    tbOrder = userModel.ShowOrder;
                }

                if (!mainCanvas.Children.Contains(tbOrder))
                {
                    mainCanvas.Children.Add(tbOrder);
                }
                tbOrder.Visibility = Visibility.Visible;
                tbOrder.Text = $"{userModel.Order}";
                tbOrder.SetValue(InkCanvas.TopProperty, dataModel.PointControls[0].ControlPoint.Y + 1);
                tbOrder.SetValue(InkCanvas.LeftProperty, dataModel.PointControls[0].ControlPoint.X + 1);
                tbOrder.Opacity = 0.9;
            }
            // The serialized geometry lets the polygon be reopened for vertex editing. Page
            // coordinates are marked stale because the vertices may have moved.
            userModel.PathGeometryData = mainCanvas.GetPathString(path.Data as PathGeometry);
            userModel.IsPagePointHasValue = false;

        }
        /// <summary>
        /// Restores the arrow cursor when leaving a shape, unless a drag is under way or the
        /// polygon tool is active.
        /// </summary>
        private void VisualObject_MouseLeave(object sender, MouseEventArgs e)
        {
            //忽略左键按下
            if (e.LeftButton == MouseButtonState.Pressed || UserOperate == UserDrawOpreateType.SpotPolygon)
            {
                return;
            }
            mainCanvas.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// In show mode the handler clears the selection and leaves the cursor alone, since shapes
        /// aren't editable there.
        /// </summary>
        private void RectangleBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            /*
             用户操作调整区域大小后，没执行操作ReStore方法之前，鼠标移动到原来选中的区域上来（会看到残留的效果）
            */
            if (maskProViewModel.IsShowMode)
            {
                // Clears any selection that lingers from an earlier resize.
                mainCanvas.Select(null, null);
                return;
            }
            //忽略左键按下
            if (e.LeftButton == MouseButtonState.Pressed || UserOperate == UserDrawOpreateType.SpotPolygon)
            {
                return;
            }
            // The SizeAll cursor over a shape signals that it can be dragged; ForceCursor keeps
            // child elements from overriding it.
            mainCanvas.ForceCursor = true;
            mainCanvas.Cursor = Cursors.SizeAll;
        }

        /// <summary>
        /// Makes the clicked shape the only selected one on the InkCanvas. Any open polygon is
        /// closed first. All other entries are unmarked, isClearBg is set to the shape's style, and
        /// the tool to restore later is recorded. Polygons are selected with resizing turned off
        /// and a remembered tool of None. In show mode, or while the polygon tool is active, it
        /// only clears the selection.
        /// </summary>
        private void VisualObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskProViewModel.IsShowMode || UserOperate == UserDrawOpreateType.SpotPolygon)
            {
                mainCanvas.Select(null, null);
                return;
            }
            // Closing the polygon first keeps its handles from being selected along with the
            // shape.
            ReStorePath();
            if (sender is FrameworkElement)
            {
                var element = sender as System.Windows.FrameworkElement;
                if (element == null)
                {
                    return;
                }
                // Elements outside mainCanvas are ignored.
                if (mainCanvas.Children.Contains(element))
                {
                    //用户选择了另一个矩形区
                    var selectedModels = UserPaintObjects.Where(v => v.IsSelected == true).ToList();
                    selectedModels.ForEach(v => v.IsSelected = false);
                    var model = UserPaintObjects.Where(m => m.VisualObject != null && m.IsRemoved == false && m.VisualObject.Name == element.Name).FirstOrDefault();
                    if (model != null)
                    {
                        // Matching isClearBg to the selected shape keeps the toolbar and the next
                        // drawn rectangle consistent with it.
                        isClearBg = !model.IsShowRect;
                        model.IsSelected = true;
                        mainCanvas.ResizeEnabled = true;
                        // A polygon can only be moved here, not resized, because its shape comes
                        // from vertex data.
                        if (model.UserOperate == UserDrawOpreateType.SpotPolygon)
                        {
                            tempDrawOperateType = UserDrawOpreateType.None;
                            userEditingMode = InkCanvasEditingMode.None;
                            isSelected = true;
                            mainCanvas.ResizeEnabled = false;
                            mainCanvas.Select(new List<FrameworkElement> { element });
                            return;
                        }

                        // Remembering the shape's own tool means that tool returns when the
                        // selection is later dropped.
                        tempDrawOperateType = model.UserOperate;
                        userEditingMode = InkCanvasEditingMode.None;
                        isSelected = true;
                        mainCanvas.Select(new List<FrameworkElement> { element });
                    }
                }
                return;
            }
        }

        /// <summary>
        /// 将对象显示为拖拽点模式，用以修改
        /// </summary>
        private void ShowAsPointControl(VisualObjectModel model)
        {
            // The reverse of AddIrregularPolygon. It parses the stored geometry string into points
            // relative to the Path, adds the Path's canvas Left/Top to get canvas positions, and
            // puts a 10x10 DragPointControl centred on each vertex. The Path and its label leave
            // the canvas, but the entry keeps them for reuse. The new DataModel reuses the entry's
            // ID and element name, so ReStorePath updates the same entry rather than creating a
            // new one. Non-polygon entries are ignored.
            lock (PolygonLocker)
            {
                if (model == null)
                {
                    return;
                }
                if (model.UserOperate != UserDrawOpreateType.SpotPolygon && model.OriUserOperate != UserDrawOpreateType.SpotPolygon)
                {
                    return;
                }

                // The points come back relative to the Path's top-left corner, as
                // AddIrregularPolygon stored them.
                var points = mainCanvas.GetPointsFromString(model.PathGeometryData);

                DataModel dataModel = new DataModel() { ID = model.ID, Name = model.VisualObject.Name };
                // The Path and its label are removed while vertices are edited; ReStorePath adds
                // them back if they are missing.
                mainCanvas.Children.Remove(model.ShowOrder);
                mainCanvas.Children.Remove(model.VisualObject);

                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                mainCanvas.CurrentId = model.ID;

                // The Path's current canvas offset is read before it is needed below to turn
                // relative points back into canvas coordinates.
                double x = (double)model.VisualObject.GetValue(InkCanvas.LeftProperty);
                double y = (double)model.VisualObject.GetValue(InkCanvas.TopProperty);

                foreach (var item in points)
                {
                    DragPointControl dragPointControl = new DragPointControl();
                    // Page data is copied to a handle only when a stored vertex has exactly the
                    // same X and Y as the parsed point.
                    var pageModel = model.PagePoint.Where(a => a.PointX == item.X && a.PointY == item.Y).FirstOrDefault();
                    if (pageModel != null)
                    {
                        dragPointControl.IsPagePointHasValue = pageModel.IsPagePointHasValue;
                        dragPointControl.PagePointX = pageModel.PagePointX;
                        dragPointControl.PagePointY = pageModel.PagePointY;
                        dragPointControl.CurrentPageIndex = pageModel.CurrentPageIndex;
                    }

                    DragControlDragBehavior dragControlDragBehavior = new DragControlDragBehavior();

                    Interaction.GetBehaviors(dragPointControl).Add(dragControlDragBehavior);

                    dragPointControl.Height = 10;
                    dragPointControl.Width = 10;
                    // The offset of 5 centres each 10x10 handle on its vertex.
                    dragPointControl.ControlPoint = new Point(item.X + x, item.Y + y);
                    dragPointControl.SetValue(InkCanvas.LeftProperty, dragPointControl.ControlPoint.X - 5);
                    dragPointControl.SetValue(InkCanvas.TopProperty, dragPointControl.ControlPoint.Y - 5);
                    dragPointControl.ID = model.ID;
                    mainCanvas.Children.Add(dragPointControl);

                    dataModel.PointControls.Add(dragPointControl);
                }

                // Registering the DataModel puts the canvas in vertex-editing mode. ProcessPloygon
                // then treats clicks on these handles as drags and any other click as the end of
                // editing.
                mainCanvas.DataModels.Add(dataModel);
                mainCanvas.InvalidateVisual();
                UserOperate = UserDrawOpreateType.None;
            }
        }

        /// <summary>
        /// 清除绘制矩形区的选择状态
        /// </summary>
        private void ClearRectBorder(string name = "")
        {
            // Removes the selection border from every selected numbered Rectangle except the named
            // one. Text and Move entries, plain-style entries, unselected entries and
            // non-Rectangle visuals are skipped. Called with the default empty name, it clears
            // every border, except on an element whose Name is empty.
            foreach (var userObject in UserPaintObjects)
            {
                if (userObject.UserOperate == UserDrawOpreateType.Text || userObject.UserOperate == UserDrawOpreateType.Move || userObject.IsShowRect == false || userObject.IsSelected == false)
                {
                    continue;
                }

                var rectangle = userObject.VisualObject as Rectangle;
                if (rectangle != null)
                {
                    if (rectangle.Name == name)
                    {
                        continue;
                    }
                    rectangle.StrokeThickness = 0;
                    userObject.IsSelected = false;
                    rectangle.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                }
            }
        }

        /// <summary>
        /// 鼠标左键弹起事件，处理绘制后矩形区域的鼠标手势操作
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {
            // Ends every press-driven gesture. In order, it decides the fate of a just-drawn
            // rectangle, finishes the region selection, and finishes a handle resize.
            // isClickInInkCanvas is cleared first, so the next mainPath drag can move the region
            // again.
            isClickInInkCanvas = false;

            if (maskProViewModel.IsShowMode)
            {
                return;
            }

            // Only the newest history entry is checked, and only when it is the rectangle just
            // drawn.
            if (visualObjectModel != null)
            {
                //修正绘制点击后消失问题
                var modelReady = UserPaintObjects.LastOrDefault();
                if (modelReady != null && modelReady.ID == visualObjectModel.ID)
                {
                    if (modelReady.VisualObject != null)
                    {
                        // A press without a drag leaves the 1x1 start size, and 1 is below 4, so
                        // the rectangle and its label are thrown away and the history forgets it.
                        // A 2x2 rectangle (area 4) is kept.
                        if (modelReady.VisualObject.Width * modelReady.VisualObject.Height < 4)
                        {
                            mainCanvas.Children.Remove(modelReady.VisualObject);
                            if (modelReady.ShowOrder != null)
                            {
                                mainCanvas.Children.Remove(modelReady.ShowOrder);
                            }
                            UserPaintObjects.Remove(modelReady);
                        }
                        else
                        {
                            // Hover and click handlers are attached only to rectangles that
                            // survive the size check.
                            modelReady.VisualObject.MouseEnter += RectangleBlock_MouseEnter;
                            modelReady.VisualObject.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
                            modelReady.VisualObject.MouseLeave += VisualObject_MouseLeave;
                        }
                    }
                }

            }
            //用户绘制后
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                // The region becomes permanent here, and later presses on mainPath can no longer
                // start a new one.
                isDrawRectCompleted = true;
                isBeginSelectRect = false;
                // Normalising puts Start at the top-left. For example, Start (200,50) and End
                // (100,150) become Start (100,50) and End (200,150).
                Point newStart = new Point(Math.Min(drawRectStartPoint.X, drawRectEndPoint.X), Math.Min(drawRectEndPoint.Y, drawRectStartPoint.Y));
                Point newEnd = new Point(Math.Max(drawRectStartPoint.X, drawRectEndPoint.X), Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y));
                drawRectStartPoint = newStart;
                drawRectEndPoint = newEnd;
                if (!maskProViewModel.IsShowMode)
                {
                    // Both corners are clamped, in screen pixels, into the PDF bounds. When
                    // clamping flattens the region to zero width or height against one bound, the
                    // original size is restored inward. For example, with a left bound of 100 and
                    // a drag from screen X 40 to X 80, both corners land on 100 and the 40-pixel
                    // width moves End.X to 140.
                    Point pointStart = mainCanvas.PointToScreen(drawRectStartPoint);
                    Point pointEnd = mainCanvas.PointToScreen(drawRectEndPoint);
                    var w = Math.Abs(pointStart.X - pointEnd.X);
                    var h = Math.Abs(pointStart.Y - pointEnd.Y);

                    if (pointStart.X < PDFLeftScreenCornerPoint.X)
                    {
                        pointStart.X = PDFLeftScreenCornerPoint.X;
                    }
                    if (pointStart.Y < PDFLeftScreenCornerPoint.Y)
                    {
                        pointStart.Y = PDFLeftScreenCornerPoint.Y;
                    }
                    if (pointStart.X > PDFRightScreenCornerPoint.X)
                    {
                        pointStart.X = PDFRightScreenCornerPoint.X;
                    }
                    if (pointStart.Y > PDFRightScreenCornerPoint.Y)
                    {
                        pointStart.Y = PDFRightScreenCornerPoint.Y;
                    }
                    if (pointEnd.X > PDFRightScreenCornerPoint.X)
                    {
                        pointEnd.X = PDFRightScreenCornerPoint.X;
                    }
                    if (pointEnd.Y > PDFRightScreenCornerPoint.Y)
                    {
                        pointEnd.Y = PDFRightScreenCornerPoint.Y;
                    }
                    if (pointEnd.X < PDFLeftScreenCornerPoint.X)
                    {
                        pointEnd.X = PDFLeftScreenCornerPoint.X;
                    }
                    if (pointEnd.Y < PDFLeftScreenCornerPoint.Y)
                    {
                        pointEnd.Y = PDFLeftScreenCornerPoint.Y;
                    }
                    // The horizontal restore applies when both corners sit on or beyond the left
                    // bound, or on or beyond the right bound.
                    if (pointEnd.X == pointStart.X && pointEnd.X <= PDFLeftScreenCornerPoint.X)
                    {
                        pointEnd.X = pointEnd.X + w;
                    }
                    else if (pointEnd.X == pointStart.X && pointStart.X >= PDFRightScreenCornerPoint.X)
                    {
                        pointStart.X = pointStart.X - w;
                    }

                    // Vertically, if both corners were clamped to the bottom bound, Start moves up
                    // by the original height. Any other zero-height case pushes End down by that
                    // height.
                    if (pointEnd.Y == pointStart.Y && pointStart.Y >= PDFRightScreenCornerPoint.Y)
                    {
                        pointStart.Y = pointStart.Y - h;
                    }
                    else if (pointEnd.Y == pointStart.Y && pointEnd.Y <= PDFRightScreenCornerPoint.Y)
                    {
                        pointEnd.Y = pointEnd.Y + h;
                    }

                    // The clamped screen corners are mapped back into the canvas's coordinate
                    // space, and the hole and toolbar are redrawn from them.
                    drawRectStartPoint = mainCanvas.PointFromScreen(pointStart);
                    drawRectEndPoint = mainCanvas.PointFromScreen(pointEnd);
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                    RefreshTooBarPosion(drawRectEndPoint);
                }
                // The canvas is placed exactly over the hole and sized to it, and the eight
                // handles are created with isUpdate false; this is their first creation in an
                // editing session.
                toolBar.Visibility = Visibility.Visible;
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                mainCanvas.Visibility = Visibility.Visible;
                //绘制拖拽点
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, false);
                // The area outside the region is darkened once a region exists.
                mainPath.Fill = (Brush)Resources["pathBGDark"] as SolidColorBrush;
            }

            //用户调整大小已完毕时
            if (isUserDragResize)
            {
                // A finished handle resize shows the handles and canvas again. UserDragMove hid
                // them at the first step. The handles are then placed on the final corners.
                IsPagePointHasValue = false;
                isUserDragResize = false;
                //显示拖拽点位
                ShowOrHidePointControl(Visibility.Visible);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.Visibility = Visibility.Visible;
                //绘制拖拽点
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
            }
        }

        /// <summary>
        /// Tracks the mouse for two drawings. While polygon vertices are being added, the canvas
        /// gets the cursor position so it can draw the rubber-band line to the next vertex.
        /// Otherwise it stretches the rectangle being drawn from its fixed start corner to the
        /// cursor. If a move arrives without the left button pressed, the drawing rectangle is
        /// dropped, so later moves can't resize it.
        /// </summary>
        private void MaskWindow_PreviewMouseMove1(object sender, MouseEventArgs e)
        {
            var pointOnCanvas = e.GetPosition(mainCanvas);
            if (mainCanvas.IsDrawNewPoint && UserOperate == UserDrawOpreateType.SpotPolygon)
            {
                mainCanvas.MouseMovePoint = pointOnCanvas;
                mainCanvas.InvalidateVisual();
                return;
            }
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            // No rectangle is being drawn, so there is nothing to stretch.
            if (visualObjectModel == null)
            {
                return;
            }

            var originStart = visualObjectModel.Start;
            var current = e.GetPosition(rootCanvas);
            // The cursor is checked in rootCanvas coordinates against the region's end corner, so
            // a move past the right or bottom edge of the region does nothing.
            if (current.X < 0)
            {
                return;
            }
            if (current.X > drawRectEndPoint.X)
            {
                return;
            }
            if (current.Y < 0)
            {
                return;
            }
            if (current.Y >= drawRectEndPoint.Y)
            {
                return;
            }

            // The single & evaluates both conditions. Stretching happens only while no ink editing
            // mode is active.
            if (e.LeftButton == MouseButtonState.Pressed & mainCanvas.EditingMode == InkCanvasEditingMode.None)
            {
                if (visualObjectModel == null)
                {
                    visualObjectModel = UserPaintObjects.LastOrDefault();
                    if (visualObjectModel == null)
                    {
                        return;
                    }
                }
                // End follows the cursor and is saved for undo, save and later moves.
                visualObjectModel.End = new Point(pointOnCanvas.X, pointOnCanvas.Y);
                visualObjectModel.End = visualObjectModel.End;
                var x = (double)(visualObjectModel.VisualObject.GetValue(InkCanvas.LeftProperty));
                var y = (double)(visualObjectModel.VisualObject.GetValue(InkCanvas.TopProperty));
                if (visualObjectModel != null && visualObjectModel.VisualObject != null)
                {
                    // The size is the absolute distance from the fixed start, and the top-left
                    // corner is the smaller coordinate. For example, Start (50,50) and cursor
                    // (20,80) give Left 20, Top 50, Width 30 and Height 30.
                    visualObjectModel.VisualObject.Width = Math.Abs(originStart.X - pointOnCanvas.X);
                    visualObjectModel.VisualObject.Height = Math.Abs(originStart.Y - pointOnCanvas.Y);


                    // Re-placing the corner on every move lets a drag go up or left without the
                    // rectangle going negative.
                    visualObjectModel.VisualObject.SetValue(InkCanvas.TopProperty, originStart.Y > pointOnCanvas.Y ? pointOnCanvas.Y : originStart.Y);
                    visualObjectModel.VisualObject.SetValue(InkCanvas.LeftProperty, originStart.X > pointOnCanvas.X ? pointOnCanvas.X : originStart.X);

                    if (visualObjectModel.ShowOrder != null)
                    {
                        visualObjectModel.ShowOrder.SetValue(InkCanvas.TopProperty, originStart.Y > pointOnCanvas.Y ? pointOnCanvas.Y + 1 : originStart.Y + 1);
                        visualObjectModel.ShowOrder.SetValue(InkCanvas.LeftProperty, originStart.X > pointOnCanvas.X ? pointOnCanvas.X + 1 : originStart.X + 1);

                    }
                }
            }
            else
            {
                // A move with the button up ends the drawing, and button up then finds no
                // rectangle to judge.
                visualObjectModel = null;
            }
        }
        #region 绘制区域事件
        /// <summary>
        /// Window-level press that runs before the canvas's own handlers. Polygon double clicks and
        /// clicks while a polygon is open are handled first, and presses while a shape is selected
        /// are ignored. Inside the region, in SpotPolygon mode, each press adds one vertex handle
        /// to the current polygon. Outside that, the press can record a text marker or begin
        /// selecting the region.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            if (ProcessPloygon(e))
            {
                return;
            }
            if (isSelected)
            {
                return;
            }
            // Marks presses whose original source is the ink canvas itself, so mainPath_MouseMove
            // won't drag the region during them.
            if (e.OriginalSource is LANTEVANInkCanvas)
            {
                isClickInInkCanvas = true;
            }
            try
            {
                var pointOnCanvas = e.GetPosition(mainCanvas);

                // The bounds test uses drawRect's size and mainCanvas coordinates, so it passes
                // only inside the region.
                if (pointOnCanvas.X > 0 && pointOnCanvas.X < drawRect.Rect.Width && pointOnCanvas.Y > 0 && pointOnCanvas.Y < drawRect.Rect.Height)
                {
                    visualObjectModel = null;
                    // Every press adds one vertex. The first press creates the polygon's DataModel
                    // with a "polygon_" ID and makes it the canvas's current one. A double click
                    // handled by ProcessPloygon finishes the shape.
                    if (UserOperate == UserDrawOpreateType.SpotPolygon)
                    {
                        //修改用户多边形区域
                        mainCanvas.IsDrawNewPoint = true;
                        // dataModel persists between presses, so later vertices join the same
                        // polygon until ReStorePath clears it.
                        if (dataModel == null)
                        {
                            dataModel = new DataModel() { ID = "polygon_" + Guid.NewGuid().ToString("N") };
                            dataModel.Name = dataModel.ID;
                            mainCanvas.CurrentId = dataModel.ID;
                            mainCanvas.DataModels.Add(dataModel);
                            mainCanvas.MouseMovePoint = pointOnCanvas;
                        }

                        DragPointControl dragPointControl = new DragPointControl();
                        DragControlDragBehavior dragControlDragBehavior = new DragControlDragBehavior();

                        Interaction.GetBehaviors(dragPointControl).Add(dragControlDragBehavior);



                        dragPointControl.Height = 10;
                        dragPointControl.Width = 10;
                        // The vertex is placed exactly at the press point, and its 10x10 handle is
                        // centred on it.
                        dragPointControl.ControlPoint = pointOnCanvas;
                        dragPointControl.SetValue(InkCanvas.LeftProperty, dragPointControl.ControlPoint.X - 5);
                        dragPointControl.SetValue(InkCanvas.TopProperty, dragPointControl.ControlPoint.Y - 5);
                        dragPointControl.ID = dataModel.ID;
                        mainCanvas.Children.Add(dragPointControl);

                        dataModel.PointControls.Add(dragPointControl);

                        mainCanvas.InvalidateVisual();
                    }
                }
            }
            catch
            {
            }

            //系统调整过程中问题
            var position = e.GetPosition(rootCanvas);
            // Reseeding the drag origin on every press keeps the first step of a region move from
            // jumping by the distance moved since the last drag.
            vectorDragStart = new Vector(position.X, position.Y);

            // In the text tool, a press on the canvas appends a bare Text entry. Undo's default
            // branch removes it again.
            if (UserOperate == UserDrawOpreateType.Text && e.Source is LANTEVANInkCanvas)
            {
                //文本输入需要生成历史记录标记
                VisualObjectModel model = new VisualObjectModel();

                model.UserOperate = UserDrawOpreateType.Text;
                UserPaintObjects.Add(model);
            }

            // Before any region exists, a press on the dimmed mainPath starts a selection with a
            // zero-size rectangle at the press point. UserClickLeftButton then stretches it.
            if (!isDrawRectCompleted && e.Source is Path)
            {
                isBeginSelectRect = true;
                drawRectStartPoint = e.GetPosition(mainCanvas);
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectStartPoint);
            }

        }
        /// <summary>
        /// 处理多边形绘制
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool ProcessPloygon(MouseButtonEventArgs e)
        {
            // Returns true when polygon logic consumed the press, and callers then stop. A double
            // click either finishes the polygon being drawn, or opens a clicked polygon Path for
            // vertex editing after closing any other. While a polygon is open and no vertices are
            // being added, a single press on one of its handles is left to the handle's drag. A
            // press anywhere else commits the edit. Every other press returns false.
            if (e.ClickCount >= 2)
            {
                // This branch applies only while vertices are still being added; it commits the
                // polygon.
                if (mainCanvas.IsDrawNewPoint && mainCanvas.DataModels.Count > 0)
                {
                    //鼠标双击完成多边形区域绘制
                    mainCanvas.IsDrawNewPoint = false;
                    ReStorePath();
                }
                else if (e.OriginalSource is Path)
                {
                    //用户双击选中多变形区域，进行更改
                    var element = e.OriginalSource as FrameworkElement;
                    // Paths without a Name can't be matched to an entry, so the double click falls
                    // through.
                    if (element == null || string.IsNullOrEmpty(element.Name))
                    {
                        return false;
                    }
                    var originModel = UserPaintObjects.Where(m => m.IsVisivile && m.VisualObject != null && m.IsRemoved == false && m.VisualObject.Name == element.Name).FirstOrDefault();
                    if (originModel == null)
                    {
                        return false;
                    }
                    // The toolbar toggles change to the polygon tool to show that this shape is
                    // being edited.
                    btn_operate.IsChecked = true;
                    optionBorder.Visibility = Visibility.Visible;
                    btn_MoHu.IsChecked = false;
                    btn_MoHu2.IsChecked = false;
                    btn_DrawPolygon.IsChecked = true;
                    mainCanvas.Select(null, null);
                    // Only one polygon is edited at a time, so any open one is committed before
                    // this one's handles appear.
                    if (mainCanvas.DataModels != null && mainCanvas.DataModels.Count > 0)
                    {
                        ReStorePath();
                    }
                    ShowAsPointControl(originModel);
                }

                // Marking the double click handled keeps later handlers from treating it as a
                // plain press.
                e.Handled = true;
                return true;
            }
            if (mainCanvas.DataModels.Count > 0 && !mainCanvas.IsDrawNewPoint)
            {
                //用户对某个多边形区域进行操作时
                Point pointOnWindow = this.PointToScreen(e.GetPosition(this));
                var isDrag = false;
                // Only the handles of the first DataModel are hit-tested, in line with editing one
                // polygon at a time.
                foreach (DragPointControl chr2 in mainCanvas.DataModels[0].PointControls)
                {
                    Point pointOnEle2 = chr2.PointFromScreen(pointOnWindow);
                    var chr = chr2.InputHitTest(pointOnEle2) as FrameworkElement;
                    if (chr != null)
                    {
                        isDrag = true;
                        break;
                    }
                }
                // A press on a handle returns true without committing, so the handle's own drag
                // behaviour can move the vertex.
                if (isDrag)
                {
                    return true;
                }
                // A press away from the handles commits the edit and is consumed.
                ReStorePath();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 用户拖拽mask调整大小
        /// </summary>
        private void UserDragMove(object o, MouseEventArgs e)
        {
            // Handles each move of a region resize handle. Since PointControl's event is static,
            // this receives moves from every PointControl and keys only on its PosionType. At the
            // first step the handles and canvas are hidden and isUserDragResize is set; button up
            // clears it. Each step moves only the corner coordinates that belong to the dragged
            // edge. Shapes are moved against the drag when the canvas origin moves, so they stay
            // fixed on screen. Exceptions are swallowed.
            try
            {
                if (maskProViewModel.IsShowMode)
                {
                    return;
                }
                // Any resize attempt makes page coordinates stale, even one rejected below.
                this.IsPagePointHasValue = false;
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }
                if (o is PointControl)
                {
                    PointControl pc = o as PointControl;
                    if (pc == null)
                    {
                        return;
                    }

                    Point point = e.GetPosition(rootCanvas);

                    // A cursor outside the PDF bounds in screen pixels rejects the step.
                    // dragMoverStart is not updated then, so the first accepted step includes the
                    // whole movement made while outside.
                    if (!maskProViewModel.IsShowMode)
                    {
                        var pointOnScreen = rootCanvas.PointToScreen(point);
                        if (pointOnScreen.X < PDFLeftScreenCornerPoint.X)
                        {
                            return;
                        }
                        if (pointOnScreen.Y < PDFLeftScreenCornerPoint.Y)
                        {
                            return;
                        }
                        if (pointOnScreen.X > PDFRightScreenCornerPoint.X)
                        {
                            return;
                        }
                        if (pointOnScreen.Y > PDFRightScreenCornerPoint.Y)
                        {
                            return;
                        }
                    }

                    if (!isUserDragResize)
                    {
                        ShowOrHidePointControl(Visibility.Collapsed);
                    }
                    // The canvas stays hidden for the whole drag and is shown again on button up.
                    mainCanvas.Visibility = System.Windows.Visibility.Hidden;
                    Point position = e.GetPosition(rootCanvas);


                    // At the first step the origin is the current point, so that step moves by
                    // zero.
                    if (!isUserDragResize)
                    {
                        dragMoverStart = new Vector(point.X, point.Y);
                    }
                    isUserDragResize = true;

                    Vector current = new Vector(position.X, position.Y);
                    var offset = Vector.Subtract(current, dragMoverStart);
                    dragMoverStart = current;

                    // Each handle moves only the coordinates of its own edges. For example,
                    // RightBottomCorner with offset (5,3) adds 5 to End.X and 3 to End.Y.
                    // LeftBottomCorner moves Start.X and End.Y, since it joins the left edge to
                    // the bottom one.
                    switch (pc.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            this.drawRectStartPoint = new Point(this.drawRectStartPoint.X + offset.X, this.drawRectStartPoint.Y + offset.Y);
                            break;
                        case PointControlPosionEnum.TopMiddle:
                            this.drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + offset.Y);
                            break;
                        case PointControlPosionEnum.RightTopCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + offset.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X + offset.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + offset.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightBottomCorner:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + offset.X, drawRectEndPoint.Y + offset.Y);
                            break;
                        case PointControlPosionEnum.BottomMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + offset.Y);
                            break;
                        case PointControlPosionEnum.LeftBottomCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + offset.X, drawRectStartPoint.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + offset.Y);
                            break;
                        case PointControlPosionEnum.LeftMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + offset.X, drawRectStartPoint.Y);
                            break;
                        default:
                            break;
                    }
                    // The hole and the canvas both follow the new corners at every step.
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                    mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                    mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                    mainCanvas.Width = drawRect.Rect.Width;
                    mainCanvas.Height = drawRect.Rect.Height;


                    var x = 0d;
                    var y = 0d;
                    //重绘相关被操作对象
                    switch (pc.PosionType)
                    {
                        // Only handles that move the top or left edge shift the canvas origin.
                        // Shapes are stored in canvas coordinates, so they are shifted the
                        // opposite way to stay where they were on screen. For example, dragging
                        // the left edge right by 10 moves the canvas right by 10 and every shape
                        // left by 10 inside it. Handles on the right or bottom edges leave the
                        // origin alone and fall to the default case.
                        case PointControlPosionEnum.LeftTopCorner:
                            foreach (var item in UserPaintObjects)
                            {
                                // Text, ink strokes, Move history entries and hidden entries have
                                // no shape to reposition.
                                if (item.UserOperate == UserDrawOpreateType.Text || item.IsStroke || item.UserOperate == UserDrawOpreateType.Move || item.IsVisivile == false)
                                {
                                    continue;
                                }

                                item.Start = new Point(item.Start.X - offset.X, item.Start.Y - offset.Y);
                                item.End = new Point(item.End.X - offset.X, item.End.Y - offset.Y);
                                x = item.Start.X > item.End.X ? item.End.X : item.Start.X;
                                y = item.Start.Y > item.End.Y ? item.End.Y : item.Start.Y;

                                item.VisualObject.SetValue(InkCanvas.TopProperty, y);
                                item.VisualObject.SetValue(InkCanvas.LeftProperty, x);
                                if (item.IsShowRect)
                                {
                                    // A polygon label sits at the first vertex rather than at
                                    // Start, so it is shifted from its current spot instead of
                                    // being recomputed.
                                    if (item.UserOperate == UserDrawOpreateType.SpotPolygon || item.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                                    {
                                        x = (double)item.ShowOrder.GetValue(InkCanvas.LeftProperty);
                                        y = (double)item.ShowOrder.GetValue(InkCanvas.TopProperty);
                                        item.ShowOrder?.SetValue(InkCanvas.TopProperty, y - offset.Y);
                                        item.ShowOrder?.SetValue(InkCanvas.LeftProperty, x - offset.X);
                                    }
                                    else
                                    {
                                        item.ShowOrder?.SetValue(InkCanvas.TopProperty, y + 1);
                                        item.ShowOrder?.SetValue(InkCanvas.LeftProperty, x + 1);
                                    }
                                }
                            }
                            break;
                        case PointControlPosionEnum.TopMiddle:
                            foreach (var item in UserPaintObjects)
                            {
                                if (item.UserOperate == UserDrawOpreateType.Text || item.IsStroke || item.UserOperate == UserDrawOpreateType.Move || item.IsVisivile == false)
                                {
                                    continue;
                                }


                                item.Start = new Point(item.Start.X, item.Start.Y - offset.Y);
                                item.End = new Point(item.End.X, item.End.Y - offset.Y);
                                x = item.Start.X > item.End.X ? item.End.X : item.Start.X;
                                y = item.Start.Y > item.End.Y ? item.End.Y : item.Start.Y;

                                item.VisualObject.SetValue(InkCanvas.TopProperty, y);
                                item.VisualObject.SetValue(InkCanvas.LeftProperty, x);
                                if (item.IsShowRect)
                                {
                                    if (item.UserOperate == UserDrawOpreateType.SpotPolygon || item.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                                    {
                                        y = (double)item.ShowOrder.GetValue(InkCanvas.TopProperty);
                                        item.ShowOrder?.SetValue(InkCanvas.TopProperty, y - offset.Y);
                                    }
                                    else
                                    {
                                        item.ShowOrder?.SetValue(InkCanvas.TopProperty, item.Start.Y + 1);
                                        item.ShowOrder?.SetValue(InkCanvas.LeftProperty, item.Start.X + 1);
                                    }
                                }
                            }

                            break;
                        // For the top-right handle, only the top edge moves the origin, so shapes
                        // shift vertically only.
                        case PointControlPosionEnum.RightTopCorner:
                            foreach (var item in UserPaintObjects)
                            {
                                if (item.UserOperate == UserDrawOpreateType.Text || item.IsStroke || item.UserOperate == UserDrawOpreateType.Move || item.IsVisivile == false)
                                {
                                    continue;
                                }

                                item.Start = new Point(item.Start.X, item.Start.Y - offset.Y);
                                item.End = new Point(item.End.X, item.End.Y - offset.Y);
                                item.VisualObject.SetValue(InkCanvas.TopProperty, item.Start.Y);
                                item.VisualObject.SetValue(InkCanvas.LeftProperty, item.Start.X);
                                if (item.IsShowRect)
                                {
                                    if (item.UserOperate == UserDrawOpreateType.SpotPolygon || item.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                                    {
                                        y = (double)item.ShowOrder.GetValue(InkCanvas.TopProperty);
                                        item.ShowOrder?.SetValue(InkCanvas.TopProperty, y - offset.Y);
                                    }
                                    else
                                    {
                                        item.ShowOrder?.SetValue(InkCanvas.TopProperty, item.Start.Y + 1);
                                        item.ShowOrder?.SetValue(InkCanvas.LeftProperty, item.Start.X + 1);
                                    }
                                }
                            }
                            break;
                        // For the bottom-left handle, only the left edge moves the origin, so
                        // shapes shift horizontally only.
                        case PointControlPosionEnum.LeftBottomCorner:
                            foreach (var item in UserPaintObjects)
                            {
                                if (item.UserOperate == UserDrawOpreateType.Text || item.IsStroke || item.UserOperate == UserDrawOpreateType.Move || item.IsVisivile == false)
                                {
                                    continue;
                                }



                                item.Start = new Point(item.Start.X - offset.X, item.Start.Y);
                                item.End = new Point(item.End.X - offset.X, item.End.Y);

                                item.VisualObject.SetValue(InkCanvas.TopProperty, item.Start.Y);
                                item.VisualObject.SetValue(InkCanvas.LeftProperty, item.Start.X);
                                if (item.IsShowRect)
                                {
                                    if (item.UserOperate == UserDrawOpreateType.SpotPolygon || item.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                                    {
                                        x = (double)item.ShowOrder.GetValue(InkCanvas.LeftProperty);
                                        item.ShowOrder?.SetValue(InkCanvas.LeftProperty, x - offset.X);
                                    }
                                    else
                                    {
                                        item.ShowOrder?.SetValue(InkCanvas.TopProperty, item.Start.Y + 1);
                                        item.ShowOrder?.SetValue(InkCanvas.LeftProperty, item.Start.X + 1);
                                    }
                                }

                            }
                            break;
                        case PointControlPosionEnum.LeftMiddle:
                            foreach (var item in UserPaintObjects)
                            {
                                if (item.UserOperate == UserDrawOpreateType.Text || item.IsStroke || item.UserOperate == UserDrawOpreateType.Move || item.IsVisivile == false)
                                {
                                    continue;
                                }
                                item.Start = new Point(item.Start.X - offset.X, item.Start.Y);
                                item.End = new Point(item.End.X - offset.X, item.End.Y);
                                x = (double)item.VisualObject.GetValue(InkCanvas.LeftProperty);
                                y = (double)item.VisualObject.GetValue(InkCanvas.TopProperty);
                                item.VisualObject.SetValue(InkCanvas.TopProperty, item.Start.Y);
                                item.VisualObject.SetValue(InkCanvas.LeftProperty, item.Start.X);
                                if (item.IsShowRect)
                                {
                                    if (item.UserOperate == UserDrawOpreateType.SpotPolygon || item.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                                    {
                                        x = (double)item.ShowOrder.GetValue(InkCanvas.LeftProperty);
                                        item.ShowOrder?.SetValue(InkCanvas.LeftProperty, x - offset.X);
                                    }
                                    else
                                    {
                                        item.ShowOrder?.SetValue(InkCanvas.TopProperty, item.Start.Y + 1);
                                        item.ShowOrder?.SetValue(InkCanvas.LeftProperty, item.Start.X + 1);
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }

                }

            }
            catch
            {

            }
        }
        #endregion

        /// <summary>
        /// Escape closes the window, and the Closed handler releases all subscriptions.
        /// </summary>
        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// A colour swatch click. The swatch's background becomes the selected colour. The first
        /// selected shape with a visible entry is then recoloured: a polygon in place, with no
        /// history and an early return; a rectangle through a new ModifyColor entry. The ink pen is
        /// updated last, except on the polygon path.
        /// </summary>
        private void color1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            // The clicked Border's background is the colour itself.
            if (sender is Border)
            {
                var border = sender as Border;
                maskProViewModel.SelectedColor = border.Background as SolidColorBrush;
                //用户点击颜色单选按钮，未选中区域改变颜色，选中区域是则对单个选中对象做颜色修改
                var selectedImages = mainCanvas.GetSelectedElements();
                foreach (var stroke in selectedImages)
                {
                    var rectangle = stroke as FrameworkElement;
                    if (rectangle != null)
                    {
                        //找到对应的图形
                        var model = UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == rectangle.Name && m.IsVisivile).LastOrDefault();
                        if (model != null)
                        {
                            // Polygon colours change directly on the existing entry and Path.
                            // There is no undo entry, and the return also skips
                            // SetDrawingAttributes.
                            if (model.UserOperate == UserDrawOpreateType.SpotPolygon || model.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                            {
                                //无需生成新的view
                                model.Brush = maskProViewModel.SelectedColor;
                                var path = model.VisualObject as Path;
                                path.Fill = maskProViewModel.SelectedColor;
                                path.Stroke = path.Fill;
                                return;
                            }
                            else
                            {
                                // The rectangle's copy gets the new brush. Undo reads the earlier
                                // brush from the entry named by SourceId.
                                VisualObjectModel newModel = model.CopyModel();
                                newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifyColor;
                                newModel.Brush = maskProViewModel.SelectedColor;
                                // Opacity is reset by style: 0.7 for numbered rectangles and 0.95
                                // for plain ones.
                                rectangle.Opacity = newModel.IsShowRect ? 0.7 : 0.95;
                                if (newModel.VisualObject is Rectangle)
                                {
                                    var rect = newModel.VisualObject as Rectangle;
                                    rect.Fill = maskProViewModel.SelectedColor;
                                    rect.Stroke = maskProViewModel.SelectedColor;
                                }
                                UserPaintObjects.Add(newModel);
                                break;
                            }
                        }
                    }
                }
                // New ink strokes use the chosen colour too.
                SetDrawingAttributes();
                e.Handled = true;
            }
        }
        /// <summary>
        /// 切换显示模式
        /// </summary>
        private void btn_MoHu_Click(object sender, RoutedEventArgs e)
        {
            // Selects the numbered-rectangle tool. Plain style is turned off, and the colour
            // btn_MoHu2_Click set aside is restored if there is one.
            isClearBg = false;
            if (tempBrush != null)
            {
                maskProViewModel.SelectedColor = tempBrush;
            }
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.ShapeRect, InkCanvasEditingMode.None);
        }

        private void btn_DrawPolygon_Click(object sender, RoutedEventArgs e)
        {
            // Selects the polygon tool. Polygons always use the numbered style.
            isClearBg = false;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.SpotPolygon, InkCanvasEditingMode.None);
        }

        private void btn_Text_Click(object sender, RoutedEventArgs e)
        {
            // Selects the text-edit tool with no ink editing.
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.TextEdit, InkCanvasEditingMode.None);
        }

        private void btn_Revert_Click(object sender, RoutedEventArgs e)
        {
            // Undoes one step. Any open polygon is closed first, so its conversion doesn't count
            // as an undo. The newest history entry is then reversed according to its
            // UserHistoryOperate tag, and entries loaded by IniData are protected. Most branches
            // remove the newest entry and restore the entry its SourceId names, because edits are
            // recorded as appended copies of the shape.
            ReStorePath();
            optionBorder.Visibility = Visibility.Collapsed;
            if (this.UserPaintObjects.Count == 0)
            {
                return;
            }
            // Stops once only the loaded items remain. For example, with 5 loaded items and a
            // history of 5 entries, nothing more is undone.
            if (baseObjectCount > 0)
            {
                if (this.UserPaintObjects.Count == baseObjectCount)
                {
                    return;
                }
            }
            //用户回退上一次操作
            var lastV = UserPaintObjects.LastOrDefault();
            // The count check above makes this null only if the list holds a null entry.
            if (lastV == null)
            {
                return;
            }
            var id = lastV.ID;
            Console.WriteLine("ori model:" + JsonHelper.Instance.SerializeString(lastV));
            // Logs the entry before reversing it.
            switch (lastV.UserHistoryOperate)
            {
                // A drawn shape is removed outright. If it had a number, every live numbered entry
                // at or above that number moves down by one, as the eraser does, so labels 1,2,3
                // with 2 undone become 1,2.
                case UserHistoryOperateEnum.DrawRect://绘制了一个矩形
                    {
                        var temp = lastV.VisualObject;
                        mainCanvas.Children.Remove(temp);
                        if (lastV.IsShowRect && lastV.ShowOrder != null)
                        {
                            var tempOrder = lastV.Order;
                            mainCanvas.Children.Remove(lastV.ShowOrder);
                            var orderIndex = 0;
                            foreach (var item in UserPaintObjects)
                            {
                                if (!item.IsShowRect || item.IsRemoved || item.IsVisivile == false)
                                {
                                    continue;
                                }
                                if (item.Order < tempOrder)
                                {
                                    orderIndex++;
                                }
                                else
                                {
                                    item.Order = item.Order - 1;
                                    orderIndex++;
                                    item.ShowOrder.Text = $"{item.Order}";
                                }
                            }
                        }
                        // The entry leaves the history for good, so a redo is not possible.
                        UserPaintObjects.Remove(lastV);
                    }
                    break;
                // Ink-stroke entries: a drawn line is taken off the canvas, and a text change puts
                // the earlier stroke back.
                case UserHistoryOperateEnum.DrawLine://绘制了一个箭头
                    {
                        var temp1 = lastV.Stroke;
                        mainCanvas.Strokes.Remove(temp1);
                        UserPaintObjects.Remove(lastV);
                    }
                    break;
                case UserHistoryOperateEnum.ModifyText:
                    {
                        mainCanvas.Strokes.Add(lastV.Stroke);
                        UserPaintObjects.Remove(lastV);
                    }
                    break;
                // Undoing a deletion. A copy entry is dropped first and its source is found by
                // SourceId. The source is then shown again, and its label restored. Every other
                // numbered visible entry at or above its number moves up by one. For example,
                // after deleting 2 of 1,2,3 the labels read 1,2. Undo returns the old 3 to 3 and
                // the restored shape shows 2.
                case UserHistoryOperateEnum.DeleteObject://删除图形
                    {
                        // Only copy entries are dropped; the eraser and the Delete key both append
                        // copies.
                        if (lastV.IsCopyModel)
                        {
                            UserPaintObjects.Remove(lastV);
                            lastV = UserPaintObjects.Where(a => a.ID == lastV.SourceId).LastOrDefault();
                        }
                        if (lastV == null)
                        {
                            return;
                        }
                        //修改标准
                        lastV.IsRemoved = false;
                        // Clearing the removed flag and showing the element reverses both changes
                        // that erasing made.
                        lastV.IsVisivile = true;
                        lastV.VisualObject.Visibility = Visibility.Visible;
                        if (lastV.ShowOrder != null)
                        {
                            lastV.ShowOrder.Visibility = Visibility.Visible;
                            // Renumbering skips the restored entry itself and counts only visible
                            // numbered entries.
                            foreach (var item in UserPaintObjects)
                            {
                                if (item.Equals(lastV))
                                {
                                    continue;
                                }
                                if (item.IsShowRect == false)
                                {
                                    continue;
                                }
                                if (item.IsVisivile && item.Order >= lastV.Order)
                                {
                                    item.Order = item.Order + 1;
                                    item.ShowOrder.Text = $"{item.Order}";
                                }
                            }
                        }
                    }
                    break;
                // Undoing a colour change. The ModifyColor copy is dropped and the source is shown
                // with its own brush. Plain-style sources get a white fill, and the stroke follows
                // the dropped copy's style.
                case UserHistoryOperateEnum.ModifyColor:
                    {
                        UserPaintObjects.Remove(lastV);
                        var myModifyStrokes = UserPaintObjects.Where(a => a.ID == lastV.SourceId).LastOrDefault();
                        if (myModifyStrokes == null)
                        {
                            return;
                        }
                        myModifyStrokes.IsVisivile = true;
                        var currentRect = myModifyStrokes.VisualObject as Rectangle;
                        if (currentRect == null)
                        {
                            return;
                        }
                        myModifyStrokes.VisualObject.Visibility = Visibility.Visible;
                        currentRect.Opacity = myModifyStrokes.IsShowRect ? 0.7 : 0.95;
                        currentRect.Fill = myModifyStrokes.IsShowRect ? myModifyStrokes.Brush : new SolidColorBrush(System.Windows.Media.Colors.White);
                        currentRect.Stroke = lastV.IsShowRect ? myModifyStrokes.Brush : new SolidColorBrush(Colors.Transparent);
                    }
                    break;
                // Undoing a resize or move. The copy is dropped, and the source's Start and End
                // set the element's size and position again. For example, Start (10,10) and End
                // (60,40) give a 50x30 element at (10,10) with its label at (11,11).
                case UserHistoryOperateEnum.ModifySize:
                    {
                        UserPaintObjects.Remove(lastV);
                        lastV = UserPaintObjects.Where(a => a.ID == lastV.SourceId).LastOrDefault();

                        if (lastV == null)
                        {
                            return;
                        }
                        lastV.IsVisivile = true;
                        lastV.VisualObject.Width = Math.Abs(lastV.End.X - lastV.Start.X);
                        lastV.VisualObject.Height = Math.Abs(lastV.End.Y - lastV.Start.Y);

                        if (lastV.IsShowRect && lastV.ShowOrder != null)
                        {
                            lastV.ShowOrder.SetValue(InkCanvas.LeftProperty, lastV.Start.X + 1);
                            lastV.ShowOrder.SetValue(InkCanvas.TopProperty, lastV.Start.Y + 1);
                        }
                        lastV.VisualObject.SetValue(InkCanvas.LeftProperty, lastV.Start.X);
                        lastV.VisualObject.SetValue(InkCanvas.TopProperty, lastV.Start.Y);
                    }
                    break;
                // Move entries are undone exactly like resizes, from the source's stored corners.
                case UserHistoryOperateEnum.MoveRect:
                    {
                        //修正画刷路径消失
                        UserPaintObjects.Remove(lastV);

                        lastV = UserPaintObjects.Where(a => a.ID == lastV.SourceId).LastOrDefault();

                        if (lastV == null)
                        {
                            return;
                        }
                        lastV.IsVisivile = true;
                        lastV.VisualObject.Width = Math.Abs(lastV.End.X - lastV.Start.X);
                        lastV.VisualObject.Height = Math.Abs(lastV.End.Y - lastV.Start.Y);

                        if (lastV.IsShowRect && lastV.ShowOrder != null)
                        {
                            lastV.ShowOrder.SetValue(InkCanvas.LeftProperty, lastV.Start.X + 1);
                            lastV.ShowOrder.SetValue(InkCanvas.TopProperty, lastV.Start.Y + 1);
                        }
                        lastV.VisualObject.SetValue(InkCanvas.LeftProperty, lastV.Start.X);
                        lastV.VisualObject.SetValue(InkCanvas.TopProperty, lastV.Start.Y);
                    }
                    break;
                // Undoing an order swap. The numbers of the source and target entries are
                // exchanged using the Order stored on the history entry, and both labels are
                // rewritten.
                case UserHistoryOperateEnum.MoveOrder:
                case UserHistoryOperateEnum.MoveReOrder:
                    {
                        UserPaintObjects.Remove(lastV);
                        var myModifyStrokes = UserPaintObjects.Where(v => v.ID == lastV.SourceId).LastOrDefault();
                        var myTargetStrokes = UserPaintObjects.Where(v => v.ID == lastV.TargetId).LastOrDefault();
                        if (myModifyStrokes == null || myTargetStrokes == null)
                        {
                            UserPaintObjects.Remove(lastV);
                            return;
                        }
                        // The history entry's Order is read before the swap overwrites either
                        // number.
                        var oldOrder = lastV.Order;
                        myModifyStrokes.IsVisivile = true;
                        myModifyStrokes.Order = myTargetStrokes.Order;
                        myTargetStrokes.Order = oldOrder;
                        myModifyStrokes.ShowOrder.Text = $"{myModifyStrokes.Order}";
                        myTargetStrokes.ShowOrder.Text = $"{myTargetStrokes.Order}";
                    }
                    break;
                // Any other tag, such as the bare text marker, is undone by removing the entry and
                // its element, if it has one.
                default:
                    {
                        mainCanvas.Children.Remove(lastV.VisualObject);
                        UserPaintObjects.Remove(lastV);
                    }
                    break;
            }
        }
        /// <summary>
        /// 放大操作
        /// </summary>
        private void btn_Scale_Click(object sender, RoutedEventArgs e)
        {
            // Starts the one-time zoom handshake. Polygons are committed, the handles hidden and
            // the cover shown. The host then gets the region's screen corners through
            // WhenUserClickZoomInHandler. A background task polls IsScalCompleted every 100 ms
            // until CallLastStep or ScaleMask sets it, and then MoveCenterHandler runs on the UI
            // thread with the region corners.
            optionBorder.Visibility = Visibility.Collapsed;
            if (isScaled)
            {
                return;
            }
            //用户重新选择区域后会脱离之前的选择，区域发生变化，结束调整
            ReStorePath();
            // isScaled blocks any later zoom clicks, and it makes finished fade animations leave
            // their element invisible.
            isScaled = true;
            SetModel(false, false, Cursors.Arrow, this.UserOperate, userEditingMode);
            ShowOrHidePointControl(Visibility.Collapsed);
            // The cover stays up until CallLastStep hides it.
            coverUc.Visibility = Visibility.Visible;
            IsScalCompleted = false;
            // The host is notified after the current input has been handled, and it gets the
            // corners in screen coordinates.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //通知外部再次绘制截图，参数是，选中区域相对于屏幕的坐标，左上角和右下角
                var startPoint = rootCanvas.PointToScreen(drawRectStartPoint);
                var endPoint = rootCanvas.PointToScreen(drawRectEndPoint);
                WhenUserClickZoomInHandler?.Invoke(this, new FullScreenEventArgs(startPoint, endPoint));
            }));
            isScaleOperate = true;
            // Nothing but IsScalCompleted ends this loop, so the continuation waits for the host's
            // CallLastStep or ScaleMask.
            Task.Factory.StartNew(() =>
            {
                while (IsScalCompleted == false)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }).ContinueWith(t =>
            {
                // Render priority lets pending layout changes made by ScaleMask apply before
                // MoveCenterHandler reads the corners.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    isScaleOperate = false;
                    MoveCenterHandler?.Invoke(this, drawRectStartPoint, drawRectEndPoint);
                }), DispatcherPriority.Render);
            });
        }
        /// <summary>
        /// 退出按钮
        /// </summary>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // The history is cleared before closing, and the Closed handler then removes the
            // subscriptions.
            this.UserPaintObjects.Clear();
            this.Close();
        }
        /// <summary>
        /// 背景亮度显示模式
        /// </summary>
        private void btn_LightControl_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the current state. "1" switches to the dark fill and sets
            // "0", and "0" switches back. The Content glyph changes with the state.
            if (sender is Button)
            {
                var bt = sender as Button;
                var current = bt.Tag.ToString();
                if (current == "1")
                {

                    mainPath.Fill = (Brush)Resources["pathBGDark"] as SolidColorBrush;
                    bt.Tag = "0";
                    bt.Content = "\uE615";
                }
                else if (current == "0")
                {
                    mainPath.Fill = (Brush)Resources["pathBGNormal"] as SolidColorBrush;
                    bt.Tag = "1";
                    bt.Content = "\uE6E4";
                }
            }
        }
        /// <summary>
        /// 移动区域操作
        /// </summary>
        private void btn_DragMove_Click(object sender, RoutedEventArgs e)
        {
            // Switches to region-move mode, in which mainPath_MouseMove drags the whole region.
            SetModel(false, true);
            e.Handled = true;
        }
        /// <summary>
        /// 拖拽底部的PDF移动
        /// </summary>
        private void btn_DragPdfMove_Click(object sender, RoutedEventArgs e)
        {
            // Switches to PDF-drag mode. The host is told through UserDragPdfMove, and mainCanvas
            // stops taking hits.
            optionBorder.Visibility = Visibility.Collapsed;
            SetModel(true, false);
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Once a region exists, pressing the dimmed area switches to region-move mode; before
        /// that, presses start a selection in the window's preview handler.
        /// </summary>
        private void mainPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //只有选择后并绘制后的区域才可以移动
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            if (!isDrawRectCompleted)
            {
                return;
            }
            SetModel(false, true);
            e.Handled = true;
        }

        /// <summary>
        /// Moves the whole region while region-move mode is on and the left button is held. The
        /// offset is the previous position minus the current one, so a drag of 10 pixels to the
        /// right gives (-10,0) and both corners gain 10. A step that would put either corner
        /// outside the PDF bounds is skipped, but the drag origin has already moved, so that step's
        /// motion is lost. Shapes get the opposite shift inside the canvas so they stay put on
        /// screen.
        /// </summary>
        private void mainPath_MouseMove(object sender, MouseEventArgs e)
        {
            /*如果背景存在InkCanvas的话，Canvas的PreviewMouseMove事件无法正常调用，因此将mainPath覆盖INkCanvas，据此实现mainPath相关的全部操作*/
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            if (this.isUserDragMoveRect && e.LeftButton == MouseButtonState.Pressed)
            {
                // A press that began inside the canvas belongs to drawing or shape dragging, not
                // to moving the region.
                if (isClickInInkCanvas)
                {
                    return;
                }
                this.IsPagePointHasValue = false;
                Point point = e.GetPosition(rootCanvas);
                Vector current = new Vector(point.X, point.Y);
                // The origin is updated before the bounds check, so rejected steps are not saved
                // up and applied later.
                var offset = Vector.Subtract(this.vectorDragStart, current);
                vectorDragStart = current;

                if (!maskProViewModel.IsShowMode)
                {
                    // Both new corners are tested in screen pixels against the PDF bounds before
                    // anything moves.
                    var pointStart = new Point(this.drawRectStartPoint.X - offset.X, DrawRectStartPoint.Y - offset.Y);
                    Point pointStartOnScreen = rootCanvas.PointToScreen(pointStart);

                    var pointEnd = new Point(this.drawRectEndPoint.X - offset.X, drawRectEndPoint.Y - offset.Y);
                    Point pointEndtOnScreen = rootCanvas.PointToScreen(pointEnd);

                    if (pointStartOnScreen.X < PDFLeftScreenCornerPoint.X)
                    {
                        return;
                    }
                    if (pointStartOnScreen.Y < PDFLeftScreenCornerPoint.Y)
                    {
                        return;
                    }
                    if (pointStartOnScreen.X > PDFRightScreenCornerPoint.X)
                    {
                        return;
                    }
                    if (pointStartOnScreen.Y > PDFRightScreenCornerPoint.Y)
                    {
                        return;
                    }

                    if (pointEndtOnScreen.X < PDFLeftScreenCornerPoint.X)
                    {
                        return;
                    }
                    if (pointEndtOnScreen.Y < PDFLeftScreenCornerPoint.Y)
                    {
                        return;
                    }
                    if (pointEndtOnScreen.X > PDFRightScreenCornerPoint.X)
                    {
                        return;
                    }
                    if (pointEndtOnScreen.Y > PDFRightScreenCornerPoint.Y)
                    {
                        return;
                    }
                }

                // The backing fields are changed directly.
                this.drawRectStartPoint.X = this.drawRectStartPoint.X - offset.X;
                this.drawRectStartPoint.Y = this.drawRectStartPoint.Y - offset.Y;

                this.drawRectEndPoint.X = drawRectEndPoint.X - offset.X;
                this.drawRectEndPoint.Y = drawRectEndPoint.Y - offset.Y;

                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);

                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;

                // Shapes are counter-shifted by the offset; with the offset (-10,0) above, each
                // Start and End loses 10 in X as the canvas gains 10.
                foreach (var item in UserPaintObjects)
                {
                    if (item.UserOperate == UserDrawOpreateType.Text || item.IsRemoved || item.VisualObject == null)
                    {
                        continue;
                    }

                    // Removed and text entries are skipped, but hidden history copies that have a
                    // visual are shifted as well.
                    item.Start = new Point(item.Start.X + offset.X, item.Start.Y + offset.Y);
                    item.End = new Point(item.End.X + offset.X, item.End.Y + offset.Y);
                    //重绘箭头
                    if (item.VisualObject is System.Windows.Shapes.Path)
                    {
                        var path = item.VisualObject as Path;
                        if (path == null)
                        {
                            return;
                        }
                        // Arrow and line paths are rebuilt from the shifted points, because their
                        // geometry holds absolute coordinates.
                        if (item.UserOperate == UserDrawOpreateType.ArrowI)
                        {
                            //箭头图像
                            var arrowGeometry = DrawArrow(item.Start, item.End, 0.2617993877991494, 20);
                            path.Data = arrowGeometry;
                        }
                        else if (item.UserOperate == UserDrawOpreateType.Line || item.UserOperate == UserDrawOpreateType.Spot)
                        {
                            var singleLinesGeometry = DrawLine(item.Start, item.End, item.UserOperate == UserDrawOpreateType.Spot);
                            path.Data = singleLinesGeometry;
                        }
                    }

                    var x = item.VisualObject.GetValue(InkCanvas.LeftProperty);
                    var y = item.VisualObject.GetValue(InkCanvas.TopProperty);


                    // The element is placed at Start, so shapes drawn up or left sit by their
                    // stored start corner.
                    item.VisualObject.SetValue(InkCanvas.TopProperty, item.Start.Y);
                    item.VisualObject.SetValue(InkCanvas.LeftProperty, item.Start.X);

                    if (item.IsShowRect)
                    {
                        // Polygon vertices are stored in screen coordinates and do not change when
                        // the region moves. The label is placed from the first vertex plus the
                        // offset.
                        if (item.UserOperate == UserDrawOpreateType.SpotPolygon || item.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                        {
                            var singlePoint = item.PagePoint.First();
                            Point offsetPoin = mainCanvas.PointFromScreen(new Point(singlePoint.PointX + offset.X, singlePoint.PointY + offset.Y));

                            item.ShowOrder?.SetValue(InkCanvas.TopProperty, offsetPoin.Y + 1);
                            item.ShowOrder?.SetValue(InkCanvas.LeftProperty, offsetPoin.X + 1);
                        }
                        else
                        {
                            item.ShowOrder?.SetValue(InkCanvas.TopProperty, item.Start.Y + 1);
                            item.ShowOrder?.SetValue(InkCanvas.LeftProperty, item.Start.X + 1);
                        }
                    }
                }

                //绘制拖拽点
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
            }
        }

        private void btn_SelectMode_Click(object sender, RoutedEventArgs e)
        {
            // Returns to plain selection: no drag mode, no drawing tool, arrow cursor.
            SetModel(false, false, Cursors.Arrow);
        }

        private void btn_orderFont_Click(object sender, RoutedEventArgs e)
        {
            // Swaps the number of the selected numbered shape with the one just before it. The
            // first selected element with a visible entry is used, and a shape numbered 1 stays
            // put. A Move entry with the neighbour as TargetId is appended for undo, then both
            // labels change. For example, selecting 3 next to 2 makes the selected shape show 2
            // and the neighbour show 3.
            lock (orderLocker)
            {
                //标号提前
                e.Handled = true;
                VisualObjectModel selectObj = null;
                foreach (var stroke in mainCanvas.GetSelectedElements())
                {
                    var rectangle = stroke as FrameworkElement;
                    if (rectangle != null)
                    {
                        //找到对应的图形
                        var finalModel = UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == rectangle.Name && m.IsVisivile).FirstOrDefault();
                        if (finalModel != null)
                        {
                            selectObj = finalModel;
                            break;
                        }
                    }
                }
                //标号提前
                if (selectObj == null || selectObj.Order == 1)
                {
                    return;
                }
                // The neighbour must be live and visible; if no entry has the number just below,
                // nothing changes.
                var FwdObj = UserPaintObjects.Where(v => v.Order == selectObj.Order - 1 && v.IsRemoved == false && v.IsVisivile == true).FirstOrDefault();
                if (FwdObj == null)
                {
                    return;
                }
                // The history copy is tagged Move, so the handlers that skip Move entries leave it
                // alone.
                var newModel = selectObj.CopyModel();
                newModel.Brush = selectObj.Brush;
                newModel.UserOperate = UserDrawOpreateType.Move;
                newModel.TargetId = FwdObj.ID;
                newModel.IsBackOrder = false;
                newModel.UserHistoryOperate = UserHistoryOperateEnum.MoveOrder;
                newModel.Order = selectObj.Order;
                newModel.IsVisivile = true;
                UserPaintObjects.Add(newModel);

                // The number on the copy and its label changes, and the neighbour's entry gets the
                // old number.
                var temOrder = newModel.Order;
                newModel.Order = FwdObj.Order;
                newModel.ShowOrder.Text = $"{newModel.Order}";
                FwdObj.Order = temOrder;
                FwdObj.ShowOrder.Text = $"{FwdObj.Order}";
            }
        }

        private void btn_orderBack_Click(object sender, RoutedEventArgs e)
        {
            // Like the forward swap, but with the following number. There is no upper check; the
            // swap simply doesn't happen when no live entry has the next number.
            lock (orderLocker)
            {
                //标号置后
                e.Handled = true;
                VisualObjectModel selectObj = null;
                foreach (var stroke in mainCanvas.GetSelectedElements())
                {
                    var rectangle = stroke as FrameworkElement;
                    if (rectangle != null)
                    {
                        //找到对应的图形
                        var finalModel = UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == rectangle.Name && m.IsVisivile == true).FirstOrDefault();
                        if (finalModel != null)
                        {
                            selectObj = finalModel;
                            break;
                        }
                    }
                }
                if (selectObj == null)
                {
                    return;
                }
                // The next number's entry must be live and visible.
                var FwdObj = UserPaintObjects.Where(v => v.Order == selectObj.Order + 1 && v.IsRemoved == false && v.IsVisivile == true).FirstOrDefault();
                if (FwdObj == null)
                {
                    return;
                }
                var newModel = selectObj.CopyModel();
                newModel.Brush = selectObj.Brush;
                newModel.UserOperate = UserDrawOpreateType.Move;
                newModel.TargetId = FwdObj.ID;
                newModel.IsBackOrder = true;
                newModel.Order = selectObj.Order;
                newModel.UserHistoryOperate = UserHistoryOperateEnum.MoveReOrder;
                newModel.IsVisivile = true;
                UserPaintObjects.Add(newModel);

                // The old number is read from the selected entry before the copy is renumbered.
                var temOrder = selectObj.Order;
                newModel.Order = FwdObj.Order;
                newModel.ShowOrder.Text = $"{newModel.Order}";
                FwdObj.Order = temOrder;
                FwdObj.ShowOrder.Text = $"{FwdObj.Order}";
            }
        }
        /// <summary>
        /// 最后一步操作:通知做最后的清理工作
        /// </summary>
        public void CallLastStep()
        {
            // Called by the host to finish a zoom. It releases btn_Scale_Click's polling task,
            // hides the cover and, in edit mode, shows the handles again.
            IsScalCompleted = true;
            coverUc.Visibility = Visibility.Collapsed;
            if (!maskProViewModel.IsShowMode)
            {
                ShowOrHidePointControl();
            }
            mainCanvas.InvalidateVisual();
        }
        /// <summary>
        /// 显示或隐藏拖动点位
        /// </summary>
        public void ShowOrHidePointControl(Visibility visibility = Visibility.Visible)
        {
            // Handles are hidden by opacity, not by Visibility, so they keep their layout place.
            // In WPF an element at opacity 0 still takes hit tests, so hidden handles can still be
            // grabbed.
            if (this.pointControlLeftTop == null || this.pointControlTop == null || this.pointControlRightTop == null || this.pointControlRight == null || this.pointControlBottomRight == null || this.pointControlBottom == null || this.pointControlBottomLeft == null || this.pointControlLeft == null)
            {
                return;
            }
            var pointControlLeftTop = this.pointControlLeftTop;
            var pointControlTop = this.pointControlTop;
            var pointControlRightTop = this.pointControlRightTop;
            var pointControlRight = this.pointControlRight;
            var pointControlBottomRight = this.pointControlBottomRight;
            var pointControlBottom = this.pointControlBottom;
            var pointControlBottomLeft = this.pointControlBottomLeft;
            var pointControlLeft = this.pointControlLeft;

            // One chained assignment sets all eight handles to 1 or 0.
            pointControlLeftTop.Opacity = pointControlTop.Opacity = pointControlRightTop.Opacity = pointControlRight.Opacity = pointControlBottomRight.Opacity = pointControlBottom.Opacity = pointControlBottomLeft.Opacity = pointControlLeft.Opacity = visibility == Visibility.Visible ? 1 : 0;
        }
        /// <summary>
        /// 根据mainPath区域更新内部对象的位置
        /// </summary>
        private void UpdateStrokesLocation(double offsetX, double offsetY)
        {
            // Selects every ink stroke on the canvas, then moves their common bounding box by the
            // negative offset. For example, offset (5,0) moves bounds at X 20 to X 15. The
            // selection is left in place afterwards.
            if (mainCanvas.Strokes.Count > 0)
            {
                mainCanvas.Select(mainCanvas.Strokes);
                var selectionBounds = mainCanvas.GetSelectionBounds();

                var l = selectionBounds.Location.X;
                var t = selectionBounds.Location.Y;
                var w = selectionBounds.Width;
                var h = selectionBounds.Height;
                var previousRect = selectionBounds;
                // The size is kept, so MapRectToRect yields a pure translation here.
                var newRect =
                    new Rect(new Point(selectionBounds.Location.X - offsetX, selectionBounds.Location.Y - offsetY), new System.Windows.Size(w, h));
                MoveSelection(previousRect, newRect);
            }
        }
        /// <summary>
        /// Builds the scale-and-translate matrix that maps the source rectangle onto the target.
        /// For example, source (0,0,10,10) and target (5,5,20,20) give scale 2 and offset 5, so
        /// point (10,10) maps to (25,25). A source with zero width or height makes the division
        /// yield an infinite or NaN scale.
        /// </summary>
        private static Matrix MapRectToRect(Rect target, Rect source)
        {
            var diffScaleX = target.Width / source.Width;
            var offsetX = target.Left - diffScaleX * source.Left;
            var diffScaleY = target.Height / source.Height;
            var offsetY = target.Top - diffScaleY * source.Top;
            return new Matrix(diffScaleX, 0, 0, diffScaleY, offsetX, offsetY);
        }
        /// <summary>
        /// 新的区域
        /// </summary>
        /// <param name="previousRect"></param>
        /// <param name="newRect"></param>
        public void MoveSelection(Rect previousRect, Rect newRect)
        {
            // Transforming the Strokes using the matrix
            var transformationMatrix = MapRectToRect(newRect, previousRect);

            // Applies the mapping to every stroke on the canvas, not only the selected ones, then
            // scrolls the new area into view and turns ink editing off.
            if (mainCanvas.Strokes.Count > 0)
            {
                TransformStrokes(mainCanvas.Strokes, transformationMatrix);

            }

            mainCanvas.BringIntoView(newRect);
            mainCanvas.EditingMode = InkCanvasEditingMode.None;
        }
        /// <summary>
        /// Passing false leaves the stylus tip shape untransformed, so stroke width doesn't change
        /// with the scale.
        /// </summary>
        internal void TransformStrokes(StrokeCollection strokes, Matrix matrix)
        {
            strokes.Transform(matrix, false);
        }

        /// <summary>
        /// The central mode switch. It commits any open polygon, clears the selection and all
        /// selected marks, and then sets one of three modes. PDF drag turns off hit testing on the
        /// canvas and tells the host true. Region drag sets a move cursor. Otherwise a normal
        /// drawing mode uses the given cursor, defaulting to Hand. Each mode stores the tool and
        /// editing mode given, and the final tool is remembered for restoring after a selection.
        /// </summary>
        private void SetModel(bool isPDFDrag, bool isRectDrag, Cursor cursor = null, UserDrawOpreateType opreateType = UserDrawOpreateType.None, InkCanvasEditingMode editingMode = InkCanvasEditingMode.None)
        {
            // Committing first keeps an open polygon's handles from staying on the canvas under a
            // new tool.
            this.ReStorePath();
            mainCanvas.Select(new List<FrameworkElement>());
            isSelected = false;
            //取消单元件选择
            var selectedModels = UserPaintObjects.Where(v => v.IsSelected == true).ToList();
            selectedModels.ForEach(v => v.IsSelected = false);
            // PDF-drag mode uses the ParentMainBackground brushes, while the two other modes use
            // ParentMainBackgroundMove.
            if (isPDFDrag)
            {
                UserDragPdfMove?.Invoke(true);
                isUserDragMoveRect = false;
                isUserDragPDFMoveRect = true;
                mainCanvas.Cursor = Cursors.Hand;

                mainCanvas.Background = (Brush)Resources["ParentMainBackground"] as SolidColorBrush;
                rootCanvas.Background = (Brush)Resources["ParentMainBackground"] as SolidColorBrush;
                // With hit testing off, mainCanvas no longer takes mouse input.
                mainCanvas.IsHitTestVisible = false;
                userEditingMode = editingMode;
                mainCanvas.EditingMode = editingMode;
                UserOperate = opreateType;
            }
            else if (isRectDrag)
            {
                UserDragPdfMove?.Invoke(false);
                isUserDragPDFMoveRect = false;
                isUserDragMoveRect = true;
                mainCanvas.Cursor = Cursors.SizeAll;
                mainCanvas.Background = (Brush)Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                rootCanvas.Background = (Brush)Resources["ParentMainBackgroundMove"] as SolidColorBrush;

                mainCanvas.IsHitTestVisible = true;
                userEditingMode = editingMode;
                mainCanvas.EditingMode = editingMode;
                UserOperate = opreateType;
            }
            else
            {
                UserDragPdfMove?.Invoke(false);
                isUserDragPDFMoveRect = false;
                isUserDragMoveRect = false;

                mainCanvas.Background = (Brush)Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                rootCanvas.Background = (Brush)Resources["ParentMainBackgroundMove"] as SolidColorBrush;

                mainCanvas.IsHitTestVisible = true;
                mainCanvas.ForceCursor = true;
                mainCanvas.Cursor = cursor == null ? Cursors.Hand : cursor;
                userEditingMode = editingMode;
                mainCanvas.EditingMode = editingMode;
                UserOperate = opreateType;
            }
            // Recorded for MainCanvas_PreviewMouseLeftButtonDown, which restores this tool when a
            // selection is dropped.
            tempDrawOperateType = UserOperate;
        }

        /// <summary>
        /// Sets the ink pen from the view model: width and height equal LineWidth, and the colour
        /// comes from SelectedColor. The canvas's default attributes object is changed in place and
        /// then assigned back.
        /// </summary>
        private void SetDrawingAttributes()
        {
            tempDa = mainCanvas.DefaultDrawingAttributes;
            tempDa.Width = maskProViewModel.LineWidth;
            tempDa.Height = maskProViewModel.LineWidth;
            // The colour goes through the brush's string form, which works for a SolidColorBrush
            // as the rest of this window uses.
            tempDa.Color = (Color)ColorConverter.ConvertFromString(maskProViewModel.SelectedColor.ToString());
            mainCanvas.DefaultDrawingAttributes = tempDa;
        }

        /// <summary>
        /// Sets a 30x30 pen in the selected colour and tags it with property data under mohuGuid.
        /// The tag is added only when absent, because adding the same key twice is not allowed.
        /// </summary>
        private void SetMohuDrawingAttributes()
        {
            mohuDrawingAttributes = null;
            mohuDrawingAttributes = mainCanvas.DefaultDrawingAttributes;
            mohuDrawingAttributes.Width = 30;
            mohuDrawingAttributes.Height = 30;
            // The default attributes object is reused, so the tag stays on it once added.
            if (!mohuDrawingAttributes.ContainsPropertyData(mohuGuid))
            {
                mohuDrawingAttributes.AddPropertyData(mohuGuid, "mohuEffect");
            }
            mohuDrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(maskProViewModel.SelectedColor.ToString());
            mainCanvas.DefaultDrawingAttributes = mohuDrawingAttributes;
        }

        private void AddOrUpdateDragPointControls(double minx, double miny, double maxx, double maxy, bool isUpdate = true)
        {
            //四角坐标
            System.Windows.Point leftTop = new Point(minx, miny);
            // The handles sit at the four corners and at the midpoint of each edge. For example,
            // the region (0,0)-(100,60) puts TopMiddle at (50,0) and RightMiddle at (100,30).
            System.Windows.Point topMid = new Point(minx + (maxx - minx) / 2, miny);
            System.Windows.Point rightTop = new Point(maxx, miny);
            System.Windows.Point RightMiddle = new Point(maxx, miny + (maxy - miny) / 2);
            System.Windows.Point RightBottom = new Point(maxx, maxy);
            System.Windows.Point BottomMiddle = new Point(minx + (maxx - minx) / 2, maxy);
            System.Windows.Point LeftBottom = new Point(minx, maxy);
            System.Windows.Point LeftMiddle = new Point(minx, miny + (maxy - miny) / 2);

            // With isUpdate false new controls are created and added to rootCanvas; otherwise the
            // existing ones are only moved. Creating twice replaces the field references, but the
            // older controls stay in rootCanvas.
            if (!isUpdate)
            {
                AddPC(leftTop, PointControlPosionEnum.LeftTopCorner);
                AddPC(topMid, PointControlPosionEnum.TopMiddle);
                AddPC(rightTop, PointControlPosionEnum.RightTopCorner);
                AddPC(RightMiddle, PointControlPosionEnum.RightMiddle);
                AddPC(RightBottom, PointControlPosionEnum.RightBottomCorner);
                AddPC(BottomMiddle, PointControlPosionEnum.BottomMiddle);
                AddPC(LeftBottom, PointControlPosionEnum.LeftBottomCorner);
                AddPC(LeftMiddle, PointControlPosionEnum.LeftMiddle);
            }
            else
            {
                UpdatePC(this.pointControlLeftTop, leftTop, PointControlPosionEnum.LeftTopCorner);
                UpdatePC(this.pointControlTop, topMid, PointControlPosionEnum.TopMiddle);
                UpdatePC(this.pointControlRightTop, rightTop, PointControlPosionEnum.RightTopCorner);
                UpdatePC(this.pointControlRight, RightMiddle, PointControlPosionEnum.RightMiddle);
                UpdatePC(this.pointControlBottomRight, RightBottom, PointControlPosionEnum.RightBottomCorner);
                UpdatePC(this.pointControlBottom, BottomMiddle, PointControlPosionEnum.BottomMiddle);
                UpdatePC(this.pointControlBottomLeft, LeftBottom, PointControlPosionEnum.LeftBottomCorner);
                UpdatePC(this.pointControlLeft, LeftMiddle, PointControlPosionEnum.LeftMiddle);
            }
        }

        /// <summary>
        /// Creates one 10x10 resize handle centred on the point and stores it in the field for its
        /// position. The very high ZIndex keeps it above everything else on rootCanvas.
        /// </summary>
        private void AddPC(System.Windows.Point point, PointControlPosionEnum posionTypee)
        {
            PointControl p = new PointControl();
            p.SetValue(Panel.ZIndexProperty, 999999);

            // The drag behaviour makes the control draggable; its moves reach UserDragMove through
            // PointControl's static event.
            ControlDragBehavior dragControlDragBehavior = new ControlDragBehavior();

            Interaction.GetBehaviors(p).Add(dragControlDragBehavior);

            p.Height = 10;
            p.Width = 10;
            p.ControlPoint = point;
            p.PosionType = posionTypee;
            // Canvas, not InkCanvas, placement applies because handles live on rootCanvas.
            p.SetValue(Canvas.LeftProperty, p.ControlPoint.X - 5);
            p.SetValue(Canvas.TopProperty, p.ControlPoint.Y - 5);
            this.rootCanvas.Children.Add(p);
            switch (posionTypee)
            {
                case PointControlPosionEnum.LeftTopCorner:
                    this.pointControlLeftTop = p;
                    break;
                case PointControlPosionEnum.TopMiddle:
                    pointControlTop = p;
                    break;
                case PointControlPosionEnum.RightTopCorner:
                    pointControlRightTop = p;
                    break;
                case PointControlPosionEnum.RightMiddle:
                    pointControlRight = p;
                    break;
                case PointControlPosionEnum.RightBottomCorner:
                    pointControlBottomRight = p;
                    break;
                case PointControlPosionEnum.BottomMiddle:
                    pointControlBottom = p;
                    break;
                case PointControlPosionEnum.LeftBottomCorner:
                    pointControlBottomLeft = p;
                    break;
                case PointControlPosionEnum.LeftMiddle:
                    pointControlLeft = p;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves an existing handle to a new centre point. A null handle, meaning one that was
        /// never created, is ignored, and any exception is swallowed.
        /// </summary>
        private void UpdatePC(PointControl pointControl, System.Windows.Point point, PointControlPosionEnum posionTypee)
        {
            try
            {
                if (pointControl == null)
                {
                    return;
                }
                pointControl.ControlPoint = point;
                pointControl.PosionType = posionTypee;
                pointControl.SetValue(Canvas.LeftProperty, pointControl.ControlPoint.X - 5);
                pointControl.SetValue(Canvas.TopProperty, pointControl.ControlPoint.Y - 5);

            }
            catch
            {

            }
        }

        /// <summary>
        /// Places the toolbar under the region, right-aligned to it and kept inside the work area.
        /// For example, in a 1040-high work area a region bottom of 1000 is within 50, so Top
        /// becomes 1040 - 65 = 975; otherwise Top is the bottom plus 5. Horizontally, a right edge
        /// of 400 with a 300-wide toolbar gives Left 100, and a right edge of 250 gives Left 30.
        /// </summary>
        private void RefreshTooBarPosion(System.Windows.Point point)
        {
            //避免被挡住，要调整高度和左右调整
            if ((Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 50) >= SystemParameters.WorkArea.Height)
            {
                // 65 pixels above the work area's bottom edge keeps the toolbar from sliding below
                // the screen.
                toolBar.SetValue(Canvas.TopProperty, SystemParameters.WorkArea.Height - 30 - 35);
            }
            else
            {
                toolBar.SetValue(Canvas.TopProperty, Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 5);
            }

            // Max over both corners gives the right edge even when the corners are not normalised.
            var tempLeft = Math.Max(drawRectEndPoint.X, drawRectStartPoint.X);
            //寻求最有位置
            if ((tempLeft - toolBar.ActualWidth) <= 0)
            {
                // The fixed left margin of 30 is used when right-aligning would push the toolbar
                // past the left edge.
                tempLeft = 30;
            }
            else if (tempLeft >= SystemParameters.WorkArea.Width)
            {
                tempLeft = SystemParameters.WorkArea.Width - toolBar.ActualWidth;
            }
            else
            {
                tempLeft = tempLeft - toolBar.ActualWidth;
            }
            toolBar.SetValue(Canvas.LeftProperty, tempLeft);
        }

        /// <summary>
        /// Scales the bounding box of all ink strokes by the given factors, origin included. For
        /// example, bounds (10,10,20,20) scaled by 2 become (20,20,40,40). Empty bounds, or zero
        /// width together with zero height, return early before the matrix could divide by zero.
        /// </summary>
        private void ScaleStrokesLocation(double wscale, double hscale)
        {
            if (mainCanvas.Strokes.Count > 0)
            {
                mainCanvas.Select(mainCanvas.Strokes);
                var selectionBounds = mainCanvas.GetSelectionBounds();
                // Bounds with zero width or zero height, but not both, still pass this check.
                if (selectionBounds.IsEmpty || selectionBounds.Width == 0 && selectionBounds.Height == 0)
                {
                    return;
                }

                var l = selectionBounds.Location.X;
                var t = selectionBounds.Location.Y;
                var w = selectionBounds.Width * wscale;
                var h = selectionBounds.Height * hscale;
                var offsetX = (w - selectionBounds.Width) / 2;
                var offsetY = (h - selectionBounds.Height) / 2;

                var previousRect = selectionBounds;

                // The new origin is the old origin times the scale, so scaling happens about the
                // canvas origin rather than the bounds' centre.
                var newRect =
                    new Rect(new Point(selectionBounds.Location.X * wscale, selectionBounds.Location.Y * hscale), new System.Windows.Size(w, h));

                MoveSelection(previousRect, newRect);
            }
        }

        /// <summary>
        /// Builds a closed outline for a shaft with a two-barbed head at pointEnd. The direction
        /// comes from the arctangent of the slope. Each barb sits arrowAngle radians to one side,
        /// with an outer point at full arrowLength and an inner point at arrowLength / 1.5, two
        /// thirds of it. The outline runs start → inner → outer → tip → outer → inner → start.
        /// </summary>
        private StreamGeometry DrawArrow(Point pointStart, Point pointEnd, double arrowAngle = 0.2617993877991494, double arrowLength = 20)
        {
            double x1 = pointStart.X;
            double y1 = pointStart.Y;
            double x2 = pointEnd.X;
            double y2 = pointEnd.Y;
            // Atan gives the direction only up to half a turn, so symbol below chooses which way
            // the barbs point. Equal start and end points give 0/0 and NaN coordinates.
            double angle = Math.Atan((y2 - y1) / (x2 - x1));
            double angle1 = angle - arrowAngle; //箭头与直线的夹角
            double angle2 = angle + arrowAngle;

            //如果线段终点小于线段起点，则箭头反向
            int symbol = x2 >= x1 ? -1 : 1;
            //用线段终点坐标（x2,y2）、箭头长度、箭头和线段的夹角，通过三角函数计算出箭头线段的两个端点坐标
            double px1 = x2 + symbol * arrowLength * Math.Cos(angle1);
            double py1 = y2 + symbol * arrowLength * Math.Sin(angle1);

            // The inner barb points, at two thirds of the length, give the head its notched shape.
            double px11 = x2 + symbol * arrowLength / 1.5 * Math.Cos(angle1);
            double py11 = y2 + symbol * arrowLength / 1.5 * Math.Sin(angle1);

            double px2 = x2 + symbol * arrowLength * Math.Cos(angle2);
            double py2 = y2 + symbol * arrowLength * Math.Sin(angle2);

            double px22 = x2 + symbol * arrowLength / 1.5 * Math.Cos(angle2);
            double py22 = y2 + symbol * arrowLength / 1.5 * Math.Sin(angle2);

            Point outerPoint1 = new Point(px1, py1);
            Point outerPoint2 = new Point(px2, py2);
            Point innerPoint1 = new Point(px11, py11);
            Point innerPoint2 = new Point(px22, py22);


            // The first point repeats BeginFigure's start, and the figure is closed, so it ends
            // where it began.
            Point[] points = new Point[] { pointStart, innerPoint1, outerPoint1, pointEnd, outerPoint2, innerPoint2, pointStart };
            // 为绘制的箭头对象创建StreamGeometry
            StreamGeometry geometry = new StreamGeometry();
            // The StreamGeometryContext must be closed, here by the using block, before the
            // geometry holds its figure.
            using (StreamGeometryContext geometryContext = geometry.Open())
            {
                // 开始一个点，参数对应：点的位置，是否是相交的路径，路径是否闭合
                geometryContext.BeginFigure(pointStart, true, true);
                //绘制线 IList的点集合，是否是平滑的线条，线条是否是闭合的
                geometryContext.PolyLineTo(points, true, true);
            }
            return geometry;
        }
        //线
        public StreamGeometry DrawLine(Point startPt, Point endPt, bool isSpotLine = false)
        {
            // Returns an open figure with one segment from start to end, under the EvenOdd fill
            // rule.
            StreamGeometry streamGeometry = new StreamGeometry();
            streamGeometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(startPt, true, false);
                ctx.LineTo(endPt, true, true);
            }

            return streamGeometry;
        }
        /// <summary>
        /// 用户播放时调整大小
        /// </summary>
        /// <param name="start">屏幕上的坐标点</param>
        /// <param name="end">屏幕上的坐标点</param>
        public void MoveSpotWindow(Point start, Point end, Action<MaskProWindow, bool> ReSizeAction)
        {
            //初始化时必须已经绘制过才行
            if (!isDrawRectCompleted)
            {
                // Does nothing until a region exists, since there would be no hole or handles to
                // move.
                return;
            }
            // Runs later at Render priority. The host's screen corners become rootCanvas points,
            // and the hole, toolbar, canvas and handles follow them. In show mode the canvas stops
            // taking hits. ReSizeAction then gets the show-mode flag after another Render pass,
            // once the new layout has been applied.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point startPoint = this.rootCanvas.PointFromScreen(start);
                Point endPoint = this.rootCanvas.PointFromScreen(end);
                drawRectStartPoint = startPoint;
                drawRectEndPoint = endPoint;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);

                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                //绘制拖拽点
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
                if (maskProViewModel.IsShowMode)
                {
                    //隐藏元素
                    mainCanvas.Background = (Brush)Resources["ParentMainBackground"] as SolidColorBrush;
                    rootCanvas.Background = (Brush)Resources["ParentMainBackground"] as SolidColorBrush;
                    mainCanvas.IsHitTestVisible = false;
                }
                // Posted again so the callback sees the resized canvas.
                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ReSizeAction?.Invoke(this, maskProViewModel.IsShowMode);
                }), DispatcherPriority.Render);
            }), DispatcherPriority.Render);
        }
        /// <summary>
        /// 从给定参数初始化数据
        /// </summary>
        /// <param name="fillRectData">已填充矩形数据</param>
        public void IniData(FillRectDataRoot fillRectData, Action<MaskProWindow, bool> ReSizeAction, bool isShowModel = false, Action loadCompleted = null)
        {
            // Rebuilds a saved mask. The item count is kept as the undo floor. The region comes
            // from screen coordinates, and the background colour string from the saved data. In
            // show mode the window goes into PDF-drag mode with the toolbar hidden; in edit mode
            // handles are created but hidden. The shapes themselves are built later on the
            // dispatcher at Render priority, after the canvas has been placed over the region.
            baseObjectCount = fillRectData.DataList.Count;
            toolBar.Visibility = isShowModel ? Visibility.Hidden : Visibility.Visible;
            // Show mode uses PDF-drag mode, so the canvas ignores the mouse during playback.
            if (isShowModel)
            {
                SetModel(true, false, null);

            }
            backgroundColor = fillRectData.BackgroundColor;
            coverUc.Visibility = Visibility.Visible;
            maskProViewModel.IsShowMode = isShowModel;
            isDrawRectCompleted = true;
            // The saved colour must be a string ColorConverter can parse, or this line throws.
            mainPath.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(fillRectData.BackgroundColor));
            // Region corners are saved in screen coordinates and converted back for this screen
            // layout.
            drawRectStartPoint = rootCanvas.PointFromScreen(new Point(fillRectData.LeftPointX, fillRectData.LeftPointY));
            drawRectEndPoint = rootCanvas.PointFromScreen(new Point(fillRectData.RightPointX, fillRectData.RightPointY));
            drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
            mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
            RefreshTooBarPosion(drawRectEndPoint);
            mainCanvas.Width = drawRect.Rect.Width;
            mainCanvas.Height = drawRect.Rect.Height;
            mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
            mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
            mainCanvas.Visibility = Visibility.Visible;
            //绘制拖拽点
            if (!isShowModel)
            {
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, false);
                ShowOrHidePointControl(Visibility.Collapsed);
            }
            // Deferring to Render priority lets the canvas's new position and size apply before
            // items are converted with mainCanvas.PointFromScreen.
            mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                var index = 0;
                foreach (var item in fillRectData.DataList)
                {
                    // index counts numbered items, but the saved Order is what each entry keeps.
                    if (item.IsShowRect)
                    {
                        index++;
                    }
                    var drawRectStart = this.mainCanvas.PointFromScreen(new Point(item.LeftPointX, item.LeftPointY));
                    var drawRectEnd = this.mainCanvas.PointFromScreen(new Point(item.RightPointX, item.RightPointY));

                    VisualObjectModel visualObjectModel = new VisualObjectModel();
                    visualObjectModel.IsVisivile = true;
                    visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.DrawRect;
                    visualObjectModel.UserOperate = item.UserOperate;
                    visualObjectModel.Order = item.IsShowRect ? item.Order : -1;
                    var guidStr = Guid.NewGuid().ToString("N");
                    visualObjectModel.ID = "visual_" + guidStr;
                    visualObjectModel.WScale = 1;
                    visualObjectModel.HScale = 1;
                    // Loaded rectangles keep their saved page coordinates valid until they are
                    // moved.
                    visualObjectModel.IsPagePointHasValue = true;
                    var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.SelectColor));
                    visualObjectModel.Brush = brush;
                    visualObjectModel.LineWidth = item.LineWidth;
                    // Rectangles (and items with no tool) become Rectangle elements and keep their
                    // page coordinates. Only editing mode adds the hover, click and drag handlers.
                    if (visualObjectModel.UserOperate == UserDrawOpreateType.ShapeRect || visualObjectModel.UserOperate == UserDrawOpreateType.None)
                    {
                        //保存pdf页码坐标
                        visualObjectModel.PageLeftPointX = item.PageLeftPointX;
                        visualObjectModel.PageLeftPointY = item.PageLeftPointY;
                        visualObjectModel.PageRightPointX = item.PageRightPointX;
                        visualObjectModel.PageRightPointY = item.PageRightPointY;
                        visualObjectModel.CurrentPageIndex = item.CurrentPageIndex;
                        visualObjectModel.RightPageIndex = item.RightPageIndex;

                        visualObjectModel.Start = drawRectStart;
                        visualObjectModel.End = drawRectEnd;
                        Rectangle rectangleBlock = new Rectangle();
                        if (!maskProViewModel.IsShowMode)
                        {
                            rectangleBlock.MouseEnter += RectangleBlock_MouseEnter;
                            rectangleBlock.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
                            rectangleBlock.MouseLeave += VisualObject_MouseLeave;
                            AddDragAction(rectangleBlock);
                        }
                        rectangleBlock.Name = "rect_" + guidStr;
                        rectangleBlock.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        rectangleBlock.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        // Show mode draws shapes fully opaque. Edit mode uses 0.7 for numbered and
                        // 0.95 for plain rectangles.
                        rectangleBlock.Opacity = isShowModel ? 1 : item.IsShowRect ? 0.7 : 0.95;
                        rectangleBlock.Fill = brush;
                        rectangleBlock.StrokeThickness = visualObjectModel.LineWidth;
                        rectangleBlock.Stroke = brush;


                        this.mainCanvas.Children.Add(rectangleBlock);
                        rectangleBlock.SetValue(InkCanvas.TopProperty, visualObjectModel.Start.Y > visualObjectModel.End.Y ? visualObjectModel.End.Y : visualObjectModel.Start.Y);
                        rectangleBlock.SetValue(InkCanvas.LeftProperty, visualObjectModel.Start.X > visualObjectModel.End.X ? visualObjectModel.End.X : visualObjectModel.Start.X);
                        visualObjectModel.VisualObject = rectangleBlock;
                        UserPaintObjects.Add(visualObjectModel);
                    }
                    else if (visualObjectModel.UserOperate == UserDrawOpreateType.SpotPolygon)
                    {
                        //多边形区域
                        System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
                        var minx = 0d;
                        var miny = 0d;
                        var maxx = 0d;
                        var maxy = 0d;
                        // The polygon's bounding box comes from the min and max of its saved
                        // screen vertices, converted to canvas coordinates.
                        visualObjectModel.Start = this.mainCanvas.PointFromScreen(new Point(item.PagePoint.Min(p => p.PointX), item.PagePoint.Min(p => p.PointY)));
                        visualObjectModel.End = this.mainCanvas.PointFromScreen(new Point(item.PagePoint.Max(p => p.PointX), item.PagePoint.Max(p => p.PointY)));
                        minx = visualObjectModel.Start.X;
                        miny = visualObjectModel.Start.Y;
                        maxy = visualObjectModel.End.Y;
                        maxx = visualObjectModel.End.X;
                        path.Name = "visual_" + guidStr;
                        path.Opacity = isShowModel ? 1 : 0.7;
                        path.Fill = visualObjectModel.Brush;
                        path.StrokeThickness = visualObjectModel.LineWidth;
                        path.Stroke = visualObjectModel.Brush;
                        path.Width = Math.Abs(maxx - minx);
                        path.Height = Math.Abs(maxy - miny);
                        this.mainCanvas.Children.Add(path);
                        path.SetValue(InkCanvas.TopProperty, visualObjectModel.Start.Y);
                        path.SetValue(InkCanvas.LeftProperty, visualObjectModel.Start.X);
                        List<Point> points = new List<Point>();
                        //临时保存界面坐标点
                        visualObjectModel.PagePoint = new List<PolygonPointModel>();
                        foreach (var pagePoint in item.PagePoint)
                        {
                            var screenPoint2 = new Point(pagePoint.PointX, pagePoint.PointY);
                            // Each saved screen vertex is converted into canvas and then Path
                            // coordinates, and the bounding box corner is taken off before it
                            // joins the geometry.
                            var offsetPoin = mainCanvas.TranslatePoint(this.mainCanvas.PointFromScreen(screenPoint2), path);
                            offsetPoin.X = offsetPoin.X - minx;
                            offsetPoin.Y = offsetPoin.Y - miny;
                            points.Add(offsetPoin);
                            PolygonPointModel pointModel = new PolygonPointModel();
                            pointModel.IsPagePointHasValue = pagePoint.IsPagePointHasValue;
                            pointModel.PointX = pagePoint.PointX;
                            pointModel.PointY = pagePoint.PointY;
                            pointModel.PagePointX = pagePoint.PagePointX;
                            pointModel.PagePointY = pagePoint.PagePointY;
                            pointModel.CurrentPageIndex = pagePoint.CurrentPageIndex;
                            visualObjectModel.PagePoint.Add(pointModel);
                        }
                        var pathGeometry = this.mainCanvas.GetPathFromPoints(points);
                        path.Data = pathGeometry;

                        // Only edit mode gives polygons drag and mouse handlers and a number
                        // label, placed one pixel inside the first vertex.
                        if (!maskProViewModel.IsShowMode)
                        {
                            AddDragAction(path);
                            path.MouseEnter += RectangleBlock_MouseEnter;
                            path.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
                            path.MouseLeave += VisualObject_MouseLeave;
                            TextBlock tbOrder = new TextBlock()
                            {
                                MinWidth = 20,
                                Background = new SolidColorBrush(System.Windows.Media.Colors.Red),
                                FontWeight = FontWeight.FromOpenTypeWeight(2),
                                VerticalAlignment = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Center,
                                TextAlignment = TextAlignment.Center,
                                FontSize = FontSize,
                                Text = $"{visualObjectModel.Order}"
                            };
                            visualObjectModel.ShowOrder = tbOrder;
                            mainCanvas.Children.Add(tbOrder);
                            tbOrder.SetValue(InkCanvas.TopProperty, points[0].Y + miny + 1);
                            tbOrder.SetValue(InkCanvas.LeftProperty, points[0].X + minx + 1);
                            tbOrder.Opacity = 0.9;
                        }

                        visualObjectModel.VisualObject = path;
                        UserPaintObjects.Add(visualObjectModel);
                        visualObjectModel.PathGeometryData = mainCanvas.GetPathString(path.Data as PathGeometry);
                        // Polygons skip the rectangle label code below.
                        continue;
                    }
                    if (item.IsShowRect && isShowModel == false)
                    {
                        //添加序号
                        TextBlock tbOrder = new TextBlock()
                        {
                            MinWidth = 20,
                            Name = "tb_" + guidStr,
                            Background = new SolidColorBrush(System.Windows.Media.Colors.Red),
                            FontWeight = FontWeight.FromOpenTypeWeight(2),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlignment = TextAlignment.Center,
                            FontSize = FontSize,
                            Text = $"{visualObjectModel.Order}"
                        };
                        // Rectangle labels exist only for numbered items in edit mode, named "tb_"
                        // plus the same guid.
                        visualObjectModel.ShowOrder = tbOrder;
                        mainCanvas.Children.Add(tbOrder);
                        tbOrder.SetValue(InkCanvas.TopProperty, (visualObjectModel.Start.Y > visualObjectModel.End.Y ? visualObjectModel.End.Y : visualObjectModel.Start.Y) + 1);
                        tbOrder.SetValue(InkCanvas.LeftProperty, (visualObjectModel.Start.X > visualObjectModel.End.X ? visualObjectModel.End.X : visualObjectModel.Start.X) + 1);
                        tbOrder.Opacity = 0.9;
                    }
                }
                // In show mode loading goes straight into the zoom handshake. In edit mode the
                // host's resize callback runs, and the cover is hidden and the handles shown.
                if (isShowModel)
                {
                    this.btn_Scale_Click(null, null);
                }
                else
                {
                    //计算放大以后的相对坐标位置
                    ReSizeAction?.Invoke(this, maskProViewModel.IsShowMode);
                    coverUc.Visibility = Visibility.Collapsed;
                    ShowOrHidePointControl();
                }
                // loadCompleted runs last, after every item has been built.
                loadCompleted?.Invoke();
            }), DispatcherPriority.Render);
        }
        /// <summary>
        /// Makes a shape draggable with MouseDragElementBehavior, whose begin, step and end events
        /// feed the history through the three ControlDragBehavior2 handlers. Shapes may be dragged
        /// beyond the canvas bounds.
        /// </summary>
        private void AddDragAction(FrameworkElement rectangleBlock)
        {
            MouseDragElementBehavior mouseDragElement = new MouseDragElementBehavior();
            mouseDragElement.DragFinished += ControlDragBehavior2_DragFinished;
            mouseDragElement.Dragging += ControlDragBehavior2_Dragging;
            mouseDragElement.DragBegun += ControlDragBehavior2_DragBegun;
            mouseDragElement.ConstrainToParentBounds = false;
            Interaction.GetBehaviors(rectangleBlock).Add(mouseDragElement);
        }

        /// <summary>
        /// 播放时范围调整,用户四角调整
        /// </summary>
        /// <param name="startNew">屏幕上的坐标点</param>
        /// <param name="endNew">屏幕上的坐标点</param>
        public void ScaleMask(Point startNew, Point endNew, Action<bool> ReSizeAction)
        {
            // Unlike MoveSpotWindow, this call blocks until the UI thread has applied the new
            // screen corners. It redraws the hole, canvas, toolbar and handles, then sets the
            // completion flag that releases btn_Scale_Click's wait.
            this.Dispatcher.Invoke(new Action(() =>
            {
                Point startPoint = this.rootCanvas.PointFromScreen(startNew);
                Point endPoint = this.rootCanvas.PointFromScreen(endNew);

                drawRectStartPoint = startPoint;
                drawRectEndPoint = endPoint;

                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                RefreshTooBarPosion(drawRectEndPoint);
                //绘制拖拽点
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
                // The field is set directly and the property setter is bypassed; the polling task
                // reads the same field through the getter.
                isScalCompleted = true;
            }), DispatcherPriority.Render);
        }
        /// <summary>
        /// Public disposal entry point; any exception is logged and swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message);
            }
        }
        /// <summary>
        /// 释放只能通过调用非托管代码释放的非托管资源
        /// </summary>
        ~MaskProWindow()
        {
            // The finalizer only sets the disposed flag, because the managed list may already be
            // finalized.
            Dispose(false);
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposeManageResourse">是否需要释放托管资源</param>
        protected virtual void Dispose(bool disposeManageResourse)
        {
            // Runs once. Disposing clears the history list; the finalizer path only sets the flag.
            if (!_disposed)
            {
                if (disposeManageResourse)
                {
                    //释放托管资源
                    try
                    {
                        this.UserPaintObjects?.Clear();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("error:" + ex.Message);
                    }
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Selects the plain-rectangle tool. The current colour is saved for btn_MoHu_Click to
        /// restore, and the color88 swatch's background becomes the drawing colour.
        /// </summary>
        private void btn_MoHu2_Click(object sender, RoutedEventArgs e)
        {
            tempBrush = maskProViewModel.SelectedColor;
            maskProViewModel.SelectedColor = this.color88.Background;
            isClearBg = true;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.ShapeRect, InkCanvasEditingMode.None);
        }

        /// <summary>
        /// Builds and reports a FillRectDataRoot. Any open polygon is committed first, then the
        /// region is captured as a temporary JPEG and its corners are stored in screen coordinates.
        /// Every live, visible entry with a visual becomes a FillRectDataModel with its Start and
        /// End in screen coordinates, its number and its colour. Page coordinates are included only
        /// when still valid, and polygons carry their vertex list. The result goes to SaveAction.
        /// </summary>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // Committing first makes an open polygon part of the saved data.
            this.ReStorePath();

            optionBorder.Visibility = Visibility.Collapsed;
            FillRectDataRoot fillRectData = new FillRectDataRoot();
            //截图
            var bitmap = CopyBitmapFromScreenSnapshot(drawRect.Rect);
            // ToFile disposes the bitmap, so only the file path stays.
            fillRectData.CoverImage = ToFile(bitmap);
            // Corners are converted from rootCanvas to screen coordinates, which is what IniData
            // converts back from.
            var startPoint = rootCanvas.PointToScreen(DrawRectStartPoint);
            var endPoint = rootCanvas.PointToScreen(DrawRectEndPoint);
            fillRectData.LeftPointX = startPoint.X;
            fillRectData.LeftPointY = startPoint.Y;
            fillRectData.RightPointX = endPoint.X;
            fillRectData.RightPointY = endPoint.Y;
            if (!string.IsNullOrEmpty(backgroundColor))
            {
                fillRectData.BackgroundColor = backgroundColor;
            }
            foreach (var item in UserPaintObjects)
            {
                // Removed entries, entries with no visual and hidden entries are left out of the
                // save.
                if (item.IsRemoved || item.VisualObject == null || item.IsVisivile == false)
                {
                    continue;
                }
                var x = item.VisualObject.GetValue(InkCanvas.LeftProperty);
                var y = item.VisualObject.GetValue(InkCanvas.TopProperty);
                // Shape corners are converted from mainCanvas coordinates, so saved data doesn't
                // depend on where the region sits in the window.
                var startOnScreen = this.mainCanvas.PointToScreen(item.Start);
                var endOnScreen = this.mainCanvas.PointToScreen(item.End);

                FillRectDataModel fillRectDataModel = new FillRectDataModel();
                fillRectDataModel.IsShowRect = item.IsShowRect;
                fillRectDataModel.LeftPointX = startOnScreen.X;
                fillRectDataModel.LeftPointY = startOnScreen.Y;
                fillRectDataModel.RightPointX = endOnScreen.X;
                fillRectDataModel.RightPointY = endOnScreen.Y;
                // Every entry is saved as a rectangle unless the polygon check below changes it.
                fillRectDataModel.UserOperate = UserDrawOpreateType.ShapeRect;
                // Page coordinates are copied only while valid; any move or resize cleared the
                // flag.
                if (item.IsPagePointHasValue)
                {
                    //保存页码坐标
                    fillRectDataModel.PageLeftPointX = item.PageLeftPointX;
                    fillRectDataModel.PageLeftPointY = item.PageLeftPointY;
                    fillRectDataModel.PageRightPointX = item.PageRightPointX;
                    fillRectDataModel.PageRightPointY = item.PageRightPointY;
                    fillRectDataModel.CurrentPageIndex = item.CurrentPageIndex;
                    fillRectDataModel.RightPageIndex = item.RightPageIndex;
                    fillRectDataModel.IsPagePointHasValue = true;
                }
                // Polygons are saved with their screen-space vertex list and without page
                // coordinates.
                if (item.UserOperate == UserDrawOpreateType.SpotPolygon || item.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                {
                    //需要保存多边形坐标信息
                    fillRectDataModel.UserOperate = UserDrawOpreateType.SpotPolygon;
                    fillRectDataModel.IsPagePointHasValue = false;
                    fillRectDataModel.PagePoint = item.PagePoint;
                }
                // Plain rectangles save Order -1, which playback skips.
                fillRectDataModel.Order = item.Order;
                var brush = (item.Brush as SolidColorBrush);
                fillRectDataModel.SelectColor = brush.Color.ToString();
                fillRectData.DataList.Add(fillRectDataModel);
            }

            // The host decides what to do with the saved data.
            this.SaveAction?.Invoke(fillRectData, this);
        }

        /// <summary>
        /// Captures the screen under the region. The region argument is only checked for emptiness;
        /// the pixels come from the current corners converted to screen points and truncated to
        /// whole pixels. For example, (100.6,50.2)-(300.9,150.7) copies a 200x100 area from
        /// (100,50).
        /// </summary>
        private Bitmap CopyBitmapFromScreenSnapshot(Rect region)
        {
            if (region.IsEmpty)
            {
                return null;
            }
            Point startPoint = rootCanvas.PointToScreen(drawRectStartPoint);
            Point endPoint = rootCanvas.PointToScreen(drawRectEndPoint);
            // The casts truncate rather than round, so the capture can be up to a pixel smaller
            // than the region.
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)startPoint.X, (int)startPoint.Y, (int)(Math.Abs(endPoint.X - startPoint.X)), (int)(Math.Abs(endPoint.Y - startPoint.Y)));
            var bitmap = new Bitmap(rect.Width, rect.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(System.Drawing.Color.Transparent);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                // The capture starts at the region's top-left pixel and fills the bitmap from
                // (0,0).
                g.CopyFromScreen((int)startPoint.X, (int)startPoint.Y, 0, 0, rect.Size, CopyPixelOperation.SourceCopy);
            }
            Console.WriteLine($"截图图片大小：w:{bitmap.Width} h:{bitmap.Height}");
            return bitmap;
        }

        /// <summary>
        /// Writes the bitmap as a JPEG to a unique temporary path and returns that path.
        /// GetTempFileName creates an empty .tmp file, and the JPEG takes the same name with a .jpg
        /// extension.
        /// </summary>
        internal static String ToFile(Bitmap bitmap)
        {
            String filePath = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".jpg");
            bitmap.Save(filePath, System.Drawing.Imaging.ImageFormat.Jpeg);
            // The bitmap is disposed here, so callers must not use it after this call.
            bitmap.Dispose();
            bitmap = null;
            return filePath;
        }

        /// <summary>
        /// The play button advances playback one step and ignores the remaining count.
        /// </summary>
        private void btn_Play_Click(object sender, RoutedEventArgs e)
        {
            PlayShowModel();

        }
        /// <summary>
        /// 播放下一个标号对应的区域
        /// </summary>
        /// <returns>剩余未播放的数量</returns>
        private int PlayShowModel()
        {
            // Plays the next numbered shape as a fade. Only live, visible entries with Order not
            // -1 count. indexPlay goes from -1 to 1 and then up by one, and the returned value is
            // how many remain. With 3 numbered shapes, calls return 2, 1 and 0. A fourth call
            // stops the animations, restores all opacities and labels, resets the index and
            // returns 0.
            var totalOrder = UserPaintObjects.Where(v => v.IsShowRect && v.IsRemoved == false && v.Order != -1 && v.IsVisivile == true).Count();
            if (totalOrder == 0)
            {
                return 0;
            }
            // Only reached after every number has been played; this resets playback so the next
            // call starts again at 1.
            if (indexPlay >= totalOrder)
            {
                this.storyDic.ToList().ForEach(a =>
                {
                    a.Value?.Stop();
                });
                this.storyDic.Clear();
                //删除所有动画
                foreach (var item in UserPaintObjects)
                {
                    if (item.IsShowRect == false || item.IsRemoved == true || item.IsVisivile == false)
                    {
                        continue;
                    }
                    item.VisualObject.SetValue(UIElement.OpacityProperty, maskProViewModel.IsShowMode ? 1 : 0.7d);
                    if (item.IsShowRect && maskProViewModel.IsShowMode == false)
                    {
                        item.ShowOrder.Visibility = Visibility.Visible;
                    }
                }
                // -1 marks "not started", so the next call plays number 1.
                indexPlay = -1;
                //重置控件
                return 0;
            }
            // The first call jumps from -1 to 1, skipping 0, which is never a valid number.
            indexPlay = indexPlay == -1 ? 1 : indexPlay + 1;
            this.Dispatcher.Invoke(new Action(() =>
            {
                //播放动画
                foreach (var item in UserPaintObjects)
                {
                    // Shapes whose element isn't currently visible are skipped, and only the first
                    // entry with the matching number is animated.
                    if (item.Order != indexPlay || item.IsVisivile == false || item.VisualObject.IsVisible == false)
                    {
                        continue;
                    }
                    if (maskProViewModel.IsShowMode == false && item.IsShowRect)
                    {
                        item.ShowOrder.Visibility = Visibility.Hidden;
                    }
                    // The fade goes from full opacity to 0 over two seconds. In edit mode the
                    // number label is hidden while it plays.
                    ShowStoryStart(item.VisualObject);
                    break;
                }
            }));

            // The remaining count can go negative if the number of eligible entries falls between
            // calls.
            return totalOrder - indexPlay;

        }

        /// <summary>
        /// Steps playback back by one. Running fades are stopped and their elements set to opacity
        /// 0. The shape numbered indexPlay is then shown again at full (show mode) or 0.7 opacity
        /// with its label, and the index goes down. For example, after playing 1 to 3, it restores
        /// number 3, leaves indexPlay at 2 and returns 1.
        /// </summary>
        private int PlayShowModelBack()
        {
            var totalOrder = UserPaintObjects.Where(v => v.IsShowRect && v.IsRemoved == false && v.Order != -1 && v.IsVisivile == true).Count();
            // Nothing has been played yet, or nothing is numbered, so there is nothing to step
            // back to.
            if (totalOrder == 0 || indexPlay <= 0)
            {
                return 0;
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Every tracked storyboard is stopped, and its element is hidden again.
                var keys = this.storyDic.Keys;
                foreach (var key in keys)
                {
                    this.storyDic[key]?.Stop();
                    var itemStory = UserPaintObjects.Where(el => el.VisualObject != null && (el.VisualObject.Name == key)).FirstOrDefault();
                    if (itemStory != null)
                    {
                        itemStory.VisualObject.Opacity = 0;
                    }
                }
                this.storyDic.Clear();
                //删除所有动画
                //播放动画
                foreach (var item in UserPaintObjects)
                {
                    // Only the entry whose number equals the current index is restored; the index
                    // goes down afterwards.
                    if (item.Order != indexPlay || item.IsVisivile == false)
                    {
                        continue;
                    }
                    item.VisualObject.SetValue(UIElement.OpacityProperty, maskProViewModel.IsShowMode ? 1 : 0.7d);
                    item.VisualObject.Visibility = Visibility.Visible;
                    if (maskProViewModel.IsShowMode == false && item.IsShowRect)
                    {
                        item.ShowOrder.Visibility = Visibility.Visible;
                    }
                    break;
                }
            }));
            // The index goes down after the restore, so the shape with the current number is the
            // one shown again.
            indexPlay--;
            return totalOrder - indexPlay;
        }
        /// <summary>
        /// Selects the eraser: point erasing with a 25x25 square shape for ink strokes, plus a
        /// custom cursor loaded from eraser.png under the application folder. Clicks on shapes in
        /// Eraser mode are removed by MainCanvas_PreviewMouseLeftButtonDown.
        /// </summary>
        private void btn_Rubber_Click(object sender, RoutedEventArgs e)
        {
            VisualHelper.CorrectMouseCapture(this);
            VisualHelper.CorrectMouseCapture(rootCanvas);
            VisualHelper.CorrectMouseCapture(mainCanvas);
            //橡皮擦
            optionBorder.Visibility = Visibility.Collapsed;
            // SetModel runs first, so the cursor set below replaces the one it chose.
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.Eraser, InkCanvasEditingMode.EraseByPoint);
            mainCanvas.ForceCursor = true;
            mainCanvas.UseCustomCursor = true;
            this.mainCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSourceToBitmap(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/eraser.png", UriKind.RelativeOrAbsolute)));
            Mouse.UpdateCursor();
            // A rectangular eraser tip of 25x25 units.
            RectangleStylusShape rectangle = new RectangleStylusShape(25, 25);
            mainCanvas.EraserShape = rectangle;
        }

        /// <summary>
        /// Toggles the option panel and always selects the numbered-rectangle tool, setting its two
        /// toggles to match.
        /// </summary>
        private void btn_operate_Click(object sender, RoutedEventArgs e)
        {
            optionBorder.Visibility = optionBorder.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            btn_MoHu.IsChecked = true;
            btn_MoHu2.IsChecked = false;
            btn_MoHu_Click(sender, e);
        }

        /// <summary>
        /// Any press on the toolbar clears the canvas selection first.
        /// </summary>
        private void toolBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainCanvas.Select(null, null);
        }

        /// <summary>
        /// Keyboard editing of the selected shapes. Delete removes each one with a visible entry:
        /// it is hidden, a removed and hidden DeleteObject copy is appended, and higher numbers are
        /// closed up. The arrow keys and number-pad 4, 8, 6 and 2 nudge the selection by
        /// moveStepLength pixels through AddMoveHistory, where 0 is left, 1 up, 2 right and 3 down.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Right and down use the positive step; left and up negate it.
            var step = moveStepLength;
            switch (e.Key)
            {
                case Key.Delete:
                    e.Handled = true;
                    foreach (var stroke in mainCanvas.GetSelectedElements())
                    {
                        var rectangle = stroke as FrameworkElement;

                        // The newest visible entry for each selected element is the one removed.
                        var usermodel = this.UserPaintObjects.Where(v => v.VisualObject != null && v.IsVisivile == true && v.VisualObject.Name == rectangle.Name).LastOrDefault();
                        if (usermodel != null)
                        {
                            usermodel.IsRemoved = true;
                            usermodel.VisualObject.Visibility = Visibility.Collapsed;
                            int removeOrder = -1;
                            if (usermodel.IsShowRect && usermodel.ShowOrder != null)
                            {
                                usermodel.ShowOrder.Visibility = Visibility.Collapsed;
                                removeOrder = usermodel.Order;
                            }
                            // The copy is marked removed and hidden, so searches for live shapes
                            // ignore it, while undo finds the source through it.
                            var model = usermodel.CopyModel();

                            model.IsRemoved = true;
                            model.UserHistoryOperate = UserHistoryOperateEnum.DeleteObject;
                            model.IsVisivile = false;
                            UserPaintObjects.Add(model);
                            //重排其它标号
                            if (removeOrder > 0)
                            {
                                foreach (var item in UserPaintObjects)
                                {
                                    if (!item.IsShowRect || item.IsRemoved || item.IsVisivile == false)
                                    {
                                        continue;
                                    }
                                    // Only numbers above the removed one move down. For example,
                                    // deleting 2 of 1 to 4 turns 3 into 2 and 4 into 3.
                                    if (item.Order > removeOrder)
                                    {
                                        item.Order = item.Order - 1;
                                        item.ShowOrder.Text = $"{item.Order}";
                                    }
                                }
                            }
                        }
                    }
                    // The selection is cleared, so the hidden elements don't stay selected.
                    mainCanvas.Select(null, null);
                    break;
                case Key.Left:
                case Key.NumPad4:
                    {
                        e.Handled = true;
                        step = -moveStepLength;
                        AddMoveHistory(step, 0);
                    }
                    break;
                case Key.Up:
                case Key.NumPad8:
                    {
                        e.Handled = true;
                        step = -moveStepLength;
                        AddMoveHistory(step, 1);
                    }
                    break;
                case Key.Right:
                case Key.NumPad6:
                    {
                        e.Handled = true;
                        AddMoveHistory(step, 2);
                    }
                    break;
                case Key.Down:
                case Key.NumPad2:
                    {
                        e.Handled = true;
                        AddMoveHistory(step, 3);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Nudges the selected shapes one step. For a rectangle, a MoveRect copy shifted by the
        /// step is appended and its visual and label moved. A polygon is moved in place, with its
        /// screen-space vertices and label, and gets no history entry. The whole method returns
        /// after the first polygon, so any later selected elements stay put.
        /// </summary>
        private void AddMoveHistory(int moveStep, int moveType)
        {
            foreach (var stroke in mainCanvas.GetSelectedElements())
            {
                var rectangle = stroke as FrameworkElement;
                if (!string.IsNullOrEmpty(rectangle.Name))
                {
                    // The newest visible entry for the element is the state that moves.
                    var usermodel = this.UserPaintObjects.Where(m => m.VisualObject != null && m.IsVisivile == true && m.VisualObject.Name == rectangle.Name).LastOrDefault();
                    if (usermodel != null && usermodel.Brush != null && usermodel.VisualObject != null)
                    {
                        //生成历史记录
                        VisualObjectModel newModel = usermodel.CopyModel();
                        newModel.Brush = usermodel.Brush;
                        newModel.IsPagePointHasValue = false;
                        // Cases 0 and 2 move horizontally, and 1 and 3 vertically; the sign of
                        // moveStep gives the direction.
                        switch (moveType)
                        {
                            case 0:
                            case 2:
                                {
                                    newModel.Start = new Point(newModel.Start.X + moveStep, newModel.Start.Y);
                                    newModel.End = new Point(newModel.End.X + moveStep, newModel.End.Y);
                                    // Polygon vertices are screen points, so the same step is
                                    // added to them directly.
                                    if (usermodel.UserOperate == UserDrawOpreateType.SpotPolygon || usermodel.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                                    {
                                        usermodel.IsVisivile = true;
                                        usermodel.Start = new Point(usermodel.Start.X + moveStep, usermodel.Start.Y);
                                        usermodel.End = new Point(usermodel.End.X + moveStep, usermodel.End.Y);
                                        foreach (PolygonPointModel item in usermodel.PagePoint)
                                        {
                                            item.PointX = item.PointX + moveStep;
                                            item.IsPagePointHasValue = false;
                                        }
                                        usermodel.VisualObject.SetValue(InkCanvas.LeftProperty, usermodel.Start.X);
                                        usermodel.VisualObject.SetValue(InkCanvas.TopProperty, usermodel.Start.Y);
                                        var singlePoint = usermodel.PagePoint.First();
                                        Point offsetPoin = mainCanvas.PointFromScreen(new Point(singlePoint.PointX, singlePoint.PointY));
                                        usermodel.ShowOrder.SetValue(InkCanvas.LeftProperty, offsetPoin.X + 1);
                                        usermodel.ShowOrder.SetValue(InkCanvas.TopProperty, offsetPoin.Y + 1);
                                        // This return ends the whole method, not just this
                                        // element.
                                        return;
                                    }

                                }
                                break;
                            case 1:
                            case 3:
                                {
                                    newModel.Start = new Point(newModel.Start.X, newModel.Start.Y + moveStep);
                                    newModel.End = new Point(newModel.End.X, newModel.End.Y + moveStep);
                                    if (usermodel.UserOperate == UserDrawOpreateType.SpotPolygon || usermodel.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                                    {
                                        usermodel.IsVisivile = true;
                                        usermodel.Start = new Point(usermodel.Start.X, usermodel.Start.Y + moveStep);
                                        usermodel.End = new Point(usermodel.End.X, usermodel.End.Y + moveStep);
                                        foreach (PolygonPointModel item in usermodel.PagePoint)
                                        {
                                            item.PointY = item.PointY + moveStep;
                                            item.IsPagePointHasValue = false;
                                        }
                                        usermodel.VisualObject.SetValue(InkCanvas.LeftProperty, usermodel.Start.X);
                                        usermodel.VisualObject.SetValue(InkCanvas.TopProperty, usermodel.Start.Y);
                                        var singlePoint = usermodel.PagePoint.First();
                                        Point offsetPoin = mainCanvas.PointFromScreen(new Point(singlePoint.PointX, singlePoint.PointY));
                                        usermodel.ShowOrder.SetValue(InkCanvas.LeftProperty, offsetPoin.X + 1);
                                        usermodel.ShowOrder.SetValue(InkCanvas.TopProperty, offsetPoin.Y + 1);
                                        return;
                                    }
                                }
                                break;
                            default:
                                break;
                        }


                        // The element follows the copy's new start, and the label sits one pixel
                        // inside it.
                        newModel.VisualObject.SetValue(InkCanvas.LeftProperty, newModel.Start.X);
                        newModel.VisualObject.SetValue(InkCanvas.TopProperty, newModel.Start.Y);
                        //同步移动标号
                        if (newModel.IsShowRect && newModel.ShowOrder != null)
                        {
                            newModel.ShowOrder.SetValue(InkCanvas.LeftProperty, newModel.Start.X + 1);
                            newModel.ShowOrder.SetValue(InkCanvas.TopProperty, newModel.Start.Y + 1);
                        }
                        // Each key press adds one MoveRect entry, so each nudge is undone
                        // separately.
                        newModel.UserHistoryOperate = UserHistoryOperateEnum.MoveRect;
                        UserPaintObjects.Add(newModel);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the screen colour picker. It starts from the first selected shape's colour, or
        /// from the current colour if no shape is selected. If the dialog is confirmed, the picked
        /// colour becomes current and is applied to that shape: a polygon in place without history,
        /// a rectangle through a ModifyColor copy.
        /// </summary>
        private void btn_color_Click(object sender, RoutedEventArgs e)
        {
            // An empty string here means no selected shape supplied a colour.
            var color = string.Empty;
            VisualObjectModel currentObjectModel = null;
            foreach (var stroke in mainCanvas.GetSelectedElements())
            {
                var rectangle = stroke as FrameworkElement;
                if (rectangle != null)
                {
                    //找到对应的图形
                    var finalModel = UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == rectangle.Name && m.IsVisivile == true).LastOrDefault();
                    if (finalModel != null && finalModel.Brush != null)
                    {
                        var brush = finalModel.Brush as SolidColorBrush;
                        if (brush != null)
                        {
                            currentObjectModel = finalModel;
                            color = brush.Color.ToString();
                            break;
                        }
                    }
                }
            }
            // Falls back to the current drawing colour, which must be a SolidColorBrush for this
            // cast.
            if (string.IsNullOrEmpty(color))
            {
                color = ((SolidColorBrush)maskProViewModel.SelectedColor).Color.ToString();
            }

            ScreenColorPickerDialog dialog = new ScreenColorPickerDialog();
            dialog.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
            // Cancelling the dialog leaves every colour as it was.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            maskProViewModel.SelectedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(dialog.SelectedColorHex));

            if (currentObjectModel != null)
            {
                // As with the swatches, polygon colour changes are not recorded in the history.
                if (currentObjectModel.UserOperate == UserDrawOpreateType.SpotPolygon || currentObjectModel.OriUserOperate == UserDrawOpreateType.SpotPolygon)
                {
                    //无需生成新的view
                    currentObjectModel.Brush = maskProViewModel.SelectedColor;
                    var path = currentObjectModel.VisualObject as Path;
                    path.Fill = maskProViewModel.SelectedColor;
                    path.Stroke = path.Fill;
                    return;
                }
                // The copy gets the picked brush and the style opacity, and undo restores the
                // source's brush.
                VisualObjectModel newModel = currentObjectModel.CopyModel();
                newModel.Brush = maskProViewModel.SelectedColor;
                newModel.VisualObject.Opacity = newModel.IsShowRect ? 0.7 : 0.95;
                if (newModel.VisualObject is Rectangle)
                {
                    var rect = newModel.VisualObject as Rectangle;
                    rect.Fill = maskProViewModel.SelectedColor;
                    rect.Stroke = maskProViewModel.SelectedColor;
                }

                newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifyColor;

                UserPaintObjects.Add(newModel);
            }
        }
        /// <summary>
        /// 展示效果
        /// </summary>
        internal void ShowStoryStart(FrameworkElement element, double fromValue = 1)
        {
            // Fades an element from fromValue to 0 over two seconds with a cubic ease-out.
            // FillBehavior.Stop drops the animated value when the fade ends, so the completion
            // handler sets the final opacity: 0 in show mode or after zooming, else 1. The
            // storyboard is tracked under the element's Name while it runs.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (element == null)
                {
                    return;
                }
                // The fade always ends at 0; only the starting opacity can be chosen.
                DoubleAnimation myX = new DoubleAnimation(fromValue, 0, new Duration(TimeSpan.FromSeconds(2)));
                myX.AutoReverse = false;
                CubicEase ease = new CubicEase() { EasingMode = EasingMode.EaseOut };
                myX.EasingFunction = ease;
                // Without Stop the animation would hold opacity at 0 and override the value the
                // completion handler sets.
                myX.FillBehavior = FillBehavior.Stop;
                //声明一个故事版
                Storyboard storyboard = new Storyboard();
                // Completion removes the storyboard from the dictionary, so a stopped-and-cleared
                // playback doesn't leave stale entries.
                storyboard.Completed += delegate (object sender, EventArgs e)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Send priority applies the final opacity before other queued work.
                        if (this.maskProViewModel.IsShowMode || this.isScaled)
                        {
                            element.Opacity = 0;
                        }
                        else
                        {
                            element.Opacity = 1;
                        }
                    }), DispatcherPriority.Send);
                    // TryRemove overwrites the captured storyboard variable with the removed
                    // instance before its children are cleared.
                    this.storyDic.TryRemove(element.Name, out storyboard);
                    storyboard.Children.Clear();
                    storyboard = null;
                };
                //往故事版添加事件
                storyboard.Children.Add(myX);
                storyboard.AccelerationRatio = 0.2;
                storyboard.DecelerationRatio = 0.1;
                Storyboard.SetTarget(myX, element);
                ///指定要更改的值
                Storyboard.SetTargetProperty(myX, new PropertyPath("Opacity"));
                // TryAdd keeps the first storyboard if one with the same Name is already tracked.
                this.storyDic.TryAdd(element.Name, storyboard);
                storyboard.Begin();
            }));
        }
        #region 配合播放接口使用
        /// <summary>
        /// Player interface entry; the remaining count from PlayShowModel is discarded.
        /// </summary>
        public void PlayNext()
        {
            this.PlayShowModel();
        }
        /// <summary>
        /// 播放指针是否在最后一个
        /// </summary>
        /// <returns>true为是，false为不是</returns>
        public bool HasNext()
        {
            // False when nothing is numbered, or when the last number has been played. With 3
            // shapes, it turns false once indexPlay reaches 3.
            var totalOrder = UserPaintObjects.Where(v => v.IsShowRect && v.IsRemoved == false && v.Order != -1 && v.IsVisivile == true).Count();
            if (totalOrder == 0)
            {
                return false;
            }
            // Uses equality, so an index past the count still reports true.
            if (indexPlay == totalOrder)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 播放指针是否在第一个
        /// </summary>
        /// <returns>在第一个时返回fasle</returns>
        public bool HasPrevious()
        {
            // False when nothing is numbered or playback hasn't started; -1 and 0 both count as
            // not started.
            var totalOrder = UserPaintObjects.Where(v => v.IsShowRect && v.IsRemoved == false && v.Order != -1 && v.IsVisivile == true).Count();
            if (totalOrder == 0)
            {
                return false;
            }
            if (indexPlay <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Player interface entry that steps playback back one shape.
        /// </summary>
        public void PlayPrevious()
        {
            this.PlayShowModelBack();
        }
        /// <summary>
        /// Player interface entry; closing runs the Closed handler.
        /// </summary>
        public void CloseWin()
        {
            this.Close();
        }

        public void ZoomIn()
        {

        }

        public void ZoomOut()
        {

        }

        public void RotationLeft()
        {

        }

        public void RotationRight()
        {

        }
        #endregion
    }
}

/*
 * Hosts a WPF InkCanvas overlay where the user selects, moves and resizes drawn elements and ink
 * strokes. Each stroke addition or removal and each move or resize is recorded by appending a
 * VisualObjectModel to UserPaintObjects, so the latest entry for an element name reflects its
 * current state. The constructor wires window, canvas, stroke and drag-handle events plus a
 * WinForms message filter, and the Closed handler unhooks them. Selection, resize and move
 * handlers find the selected element's latest model by name, then either append a shifted copy or,
 * for polygons, shift the model in place without a history entry. Drag-behavior events follow the
 * same pattern across a begin, dragging and finished sequence.
 */
using ZenlaNix.SpotLight.UserControls;
using ZenlaNix.SpotLight.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Windows;
using SELMELIO.Controls.UserControls;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Windows.View;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Controls.CustomControl;
using SELMELIO.Logs;
using System.IO;
using System.Windows.Ink;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using System.Linq;
using SELMELIO.Enums;
using System.Windows.Media;
using System.Windows.Input;
using SELMELIO.HttpProxy;
using System.Runtime.CompilerServices;
using System.Windows.Shapes;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindow : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        /// <summary>
        /// Win32 device-context imports: a handle returned by GetDC is passed to GetDeviceCaps and
        /// must then be given back with ReleaseDC for the same window handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetDC")]
        public static extern IntPtr GetDC(IntPtr hwnd);
        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        public static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDc);

        PointControl pointControlLeftTop;
        PointControl pointControlTop;
        PointControl pointControlRightTop;
        PointControl pointControlRight;
        PointControl pointControlBottomRight;
        PointControl pointControlBottom;
        PointControl pointControlBottomLeft;
        PointControl pointControlLeft;
        /// <summary>
        /// 是否需要缩放PDF框框
        /// </summary>
        public bool IsNeedScalPDF { get; set; }
        /// <summary>
        /// 页码坐标是否有值
        /// </summary>
        public bool IsPagePointHasValue { get; set; }

        public double PageLeftPointX { get; set; }

        public double PageLeftPointY { get; set; }

        public double PageRightPointX { get; set; }

        public double PageRightPointY { get; set; }

        public int CurrentPageIndex { get; set; }
        public int RightPageIndex { get; set; }
        /// <summary>
        /// 绘画操作类型
        /// </summary>
        public UserDrawOpreateType UserOperate { get; set; }
        public bool IsSpotlight { get; set; }
        /// <summary>
        /// 绘图区域左上角
        /// </summary>
        public System.Drawing.Point PDFLeftScreenCornerPoint = new System.Drawing.Point(0, 0);
        /// <summary>
        /// 绘图区域右下角
        /// </summary>
        public System.Drawing.Point PDFRightScreenCornerPoint = new System.Drawing.Point(0, 0);
        /// <summary>
        /// Set as DataContext in the constructor; its IsShowMode flag blocks selection in
        /// MainCanvas_SelectionChanged.
        /// </summary>
        private MaskViewModel maskViewModel = new MaskViewModel();
        public EventHandler<FullScreenEventArgs> WhenUserClickZoomInHandler;
        public EventHandler<FullScreenEventArgs> WhenUserClickZoomOutHandler;
        /// <summary>
        /// History of drawn objects: moves and resizes append copies rather than editing entries,
        /// so the move and resize lookups take the last match for an element name to get its
        /// current state; stroke entries carry Order -1.
        /// </summary>
        public List<VisualObjectModel> UserPaintObjects = new List<VisualObjectModel>();
        public Action<Point/*mouseDown*/, Point /*mouseUp*/, MaskWindow> MoveCenterHandler;
        public Action<bool, bool> ReOpenMaskWindowHandler;
        public Action<bool> UserDragPdfMove;
        public Action<FillRectDataRoot> SaveAction;
        public Action<Window, FillRectDataRoot> SaveAsAction;
        public Action PlayCompleted;
        Guid mohuGuid = new Guid("5C3B789C-CF2E-B6ED-4EE4-4C80CB037D9D");
        VisualObjectModel visualObjectModel;
        RectangleGeometry drawRect = new RectangleGeometry();
        double scale = 1;
        int maxCount = 10;
        bool isScaled;
        string imageFilePath = "";
        string backgroundColor = "";
        public bool isDrawRectCompleted;
        int baseObjectCount = -1;
        #region 辅助功能 添加
        //用户绘制线光标位置或坐标
        private bool isBeginSelectRect = false;
        private Point drawRectStartPoint;
        /// <summary>
        /// End corner of the user's rectangle; MainCanvas_SelectionMoving compares it with screen
        /// coordinates.
        /// </summary>
        private Point drawRectEndPoint;
        public Point DrawRectStartPoint { get => drawRectStartPoint; private set => drawRectStartPoint = value; }
        public Point DrawRectEndPoint { get => drawRectEndPoint; private set => drawRectEndPoint = value; }

        //用户拖动了PDF移动工具
        private bool isUserDragPDFMoveRect = false;
        public bool IsUserDragPDFMove { get => isUserDragPDFMoveRect; private set => isUserDragPDFMoveRect = value; }

        /// <summary>
        /// 记录原始矩形大小，关闭操作数据总是记录原始数据
        /// </summary>
        private RectangleGeometry oriRectGeometry;
        public bool isScaleOperate = false;
        public bool isCallMove = false;
        public bool isCallMoveStep3 = false;
        #endregion
        #region 辅助功能 添加 Stop

        /// <summary>
        /// Registered as a WinForms message filter in the constructor and removed in
        /// MaskWindow_Closed; its drag event is routed to UserClickLeftButton.
        /// </summary>
        GlobalHandler globalClick;


        public bool IsScalCompleted { get; set; }
        /// <summary>
        /// 选择后图文编辑模式
        /// </summary>
        InkCanvasEditingMode userEditingMode;
        bool isUserDragResize = false;
        /// <summary>
        /// Last pointer position relative to rootCanvas; Dragging replaces it on each event, so
        /// offsets are incremental rather than measured from the drag start.
        /// </summary>
        Vector vectorDragStart;
        bool isUserDragMoveRect = false;
        DrawingAttributes tempDa;
        DrawingAttributes mohuDrawingAttributes;
        /// <summary>
        /// Working copy of the model being dragged: null between drags, created on the first
        /// Dragging event for a non-polygon element, and appended to UserPaintObjects once when the
        /// drag finishes.
        /// </summary>
        VisualObjectModel temModel;
        bool isClickInInkCanvas = false;
        DataModel dataModel;
        UserDrawOpreateType tempDrawOperateType;
        bool isSelected;
        Vector dragMoverStart;
        /// <summary>
        /// While true, Strokes_StrokesChanged records nothing, so stroke changes made in that state
        /// add no history entries.
        /// </summary>
        bool isRevertOpt;
        bool isClearBg;
        bool isEmbedResource;
        bool _disposed;
        /// <summary>
        /// InitializeComponent must run first because the following lines use mainCanvas; the
        /// window starts with IsShowMode false, IsTempModel true and the canvas in no editing mode.
        /// Every handler attached here is detached again in MaskWindow_Closed.
        /// </summary>
        public MaskWindow()
        {
            InitializeComponent();
            this.DataContext = this.maskViewModel;
            maskViewModel.IsShowMode = false;
            maskViewModel.IsTempModel = true;
            mainCanvas.EditingMode = InkCanvasEditingMode.None;
            this.Loaded += MaskWindow_Loaded;
            this.PreviewKeyDown += MaskWindow_PreviewKeyDown;

            globalClick = new GlobalHandler();
            // Adding the filter lets globalClick see messages from the WinForms message loop and
            // report drags through WhenUserDragedHandler.
            System.Windows.Forms.Application.AddMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler += new EventHandler<System.Windows.Input.MouseEventArgs>(this.UserClickLeftButton);
            this.PreviewMouseLeftButtonDown += MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove += MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp1;

            mainCanvas.MouseLeftButtonDown += MainCanvas_MouseLeftButtonDown;
            mainCanvas.PreviewMouseLeftButtonDown += MainCanvas_PreviewMouseLeftButtonDown;
            mainCanvas.MouseLeftButtonUp += MainCanvas_MouseLeftButtonUp;
            mainCanvas.SelectionMoving += MainCanvas_SelectionMoving;
            mainCanvas.SelectionResizing += MainCanvas_SelectionResizing;
            mainCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
            this.Closed += MaskWindow_Closed;
            mainCanvas.SelectionChanged += MainCanvas_SelectionChanged;

            // The PointControl event is static, so this instance's handler is removed before being
            // added, keeping at most one subscription from this window.
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            PointControl.WhenPointControlMovedHandler += UserDragMove;
        }


        /// <summary>
        /// In show mode, in polygon mode, or when the canvas holds data models, the selection is
        /// cleared at once. For a selected element it marks that element's model selected and
        /// switches the tool through ReSetSelectOperate; for selected strokes it switches to the
        /// free-line tool. A Spotlight model also sets isClearBg to the inverse of its IsShowRect.
        /// </summary>
        private void MainCanvas_SelectionChanged(object sender, EventArgs e)
        {
            //只有绘画状态下左上角长方形选择框才起作用
            if (this.maskViewModel.IsShowMode || UserOperate == UserDrawOpreateType.Polygon || mainCanvas.DataModels.Count > 0)
            {
                mainCanvas.Select(null, null);
                return;
            }
            var selectedEle = mainCanvas.GetSelectedElements();
            var selectedStroke = mainCanvas.GetSelectedStrokes();
            if (selectedEle.Count > 0)
            {
                // With several elements selected, only the last one decides the tool.
                var target = selectedEle.Last() as FrameworkElement;
                // Elements without a Name cannot be matched, since models are found by
                // VisualObject.Name.
                if (target == null || string.IsNullOrEmpty(target.Name))
                {
                    return;
                }

                // Unlike the move and resize handlers, this takes the first matching visible,
                // non-removed entry.
                var model = UserPaintObjects.Where(m => m.IsVisivile && m.VisualObject != null && m.IsRemoved == false && m.VisualObject.Name == target.Name).FirstOrDefault();
                if (model != null)
                {
                    Console.WriteLine($"序号：{model.Order}");
                    if (model.UserOperate == UserDrawOpreateType.Spotlight)
                    {
                        isClearBg = !model.IsShowRect;
                    }
                    model.IsSelected = true;
                    tempDrawOperateType = model.UserOperate;
                    userEditingMode = InkCanvasEditingMode.None;
                    ReSetSelectOperate(tempDrawOperateType);
                }
            }
            // Checked independently, so when elements and strokes are both selected, the free-line
            // tool set here wins.
            if (selectedStroke.Count > 0)
            {
                ReSetSelectOperate(UserDrawOpreateType.DrawFreeLine);
            }
        }
        /// <summary>
        /// Undoes the constructor's wiring. The message filter is removed before globalClick is
        /// nulled; removing a freshly created EventHandler works because delegates compare equal by
        /// target and method. The background is cleared last.
        /// </summary>
        private void MaskWindow_Closed(object sender, EventArgs e)
        {
            this.Loaded -= MaskWindow_Loaded;
            this.PreviewKeyDown -= MaskWindow_PreviewKeyDown;
            System.Windows.Forms.Application.RemoveMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler -= new EventHandler<System.Windows.Input.MouseEventArgs>(this.UserClickLeftButton);
            globalClick = null;
            this.PreviewMouseLeftButtonDown -= MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp -= MaskWindow_PreviewMouseLeftButtonUp1;

            mainCanvas.MouseLeftButtonDown -= MainCanvas_MouseLeftButtonDown;
            mainCanvas.PreviewMouseLeftButtonDown -= MainCanvas_PreviewMouseLeftButtonDown;
            mainCanvas.MouseLeftButtonUp -= MainCanvas_MouseLeftButtonUp;
            mainCanvas.SelectionMoving -= MainCanvas_SelectionMoving;
            mainCanvas.SelectionResizing -= MainCanvas_SelectionResizing;
            mainCanvas.Strokes.StrokesChanged -= Strokes_StrokesChanged;
            this.Closed -= MaskWindow_Closed;
            mainCanvas.SelectionChanged -= MainCanvas_SelectionChanged;

            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            backgroundGrid.Background = null;
        }

        /// <summary>
        /// Turns each ink change into history: every added stroke becomes a visible Create entry
        /// and every removed stroke a hidden, removed Destory entry, each with a new GUID id. When
        /// one change both adds and removes strokes, the additions are recorded first.
        /// </summary>
        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            if (isRevertOpt)
            {
                return;
            }
            foreach (var item in e.Added)
            {
                UserPaintObjects.Add(new VisualObjectModel()
                {
                    ID = Guid.NewGuid().ToString("N"),
                    IsVisivile = true,
                    UserHistoryOperate = UserHistoryOperateEnum.Create,
                    UserOperate = UserDrawOpreateType.DrawFreeLine,
                    IsStroke = true,
                    IsRemoved = false,
                    Stroke = item,
                    IsAddStroke = true,
                    Order = -1
                });
            }
            foreach (var item in e.Removed)
            {
                UserPaintObjects.Add(new VisualObjectModel()
                {
                    ID = Guid.NewGuid().ToString("N"),
                    IsVisivile = false,
                    UserHistoryOperate = UserHistoryOperateEnum.Destory,
                    UserOperate = UserDrawOpreateType.DrawFreeLine,
                    IsStroke = true,
                    IsRemoved = true,
                    Stroke = item,
                    IsAddStroke = false,
                    Order = -1
                });
            }
        }
        #region 缩放调整Control
        /// <summary>
        /// Records a resize as a new history entry holding the new bounds. Lines, arrows, ellipses
        /// and polygons, judged by current or original operation, have the resize cancelled.
        /// Example: a NewRectangle at (10,20) sized 100×50 gives Start (10,20) and End (110,70),
        /// and the order label moves to (11,21).
        /// </summary>
        private void MainCanvas_SelectionResizing(object sender, InkCanvasSelectionEditingEventArgs e)
        {

            //这里背后的新Rect对象应该是通过创建oldRectangle的副本，然后用CD设置对应的值，返回给最上层的
            if (UserOperate == UserDrawOpreateType.Polygon)
            {
                return;
            }

            Point pNew = e.NewRectangle.Location;
            Vector vOld = new Vector(e.OldRectangle.Location.X, e.OldRectangle.Location.Y);
            // This offset is only written to the console; the new bounds come straight from
            // NewRectangle.
            Vector v = Vector.Subtract(new Vector(pNew.X, pNew.Y), vOld);
            Console.WriteLine($"MainCanvas_SelectionResizing:offset{v}");
            Console.WriteLine($"OldRectangle:{e.OldRectangle} NewRectangle:{e.NewRectangle}");

            //一个选中的对象
            VisualObjectModel model = null;
            // Takes the first selected element whose latest visible entry has a SolidColorBrush;
            // elements drawn with other brushes are passed over.
            var tempEle = mainCanvas.GetSelectedElements();
            foreach (var item in tempEle)
            {
                var target = item as FrameworkElement;
                if (target != null)
                {
                    var tmp = UserPaintObjects.Where(m => m.VisualObject != null && m.IsVisivile && m.VisualObject.Name == target.Name).LastOrDefault();
                    if (tmp != null && tmp.Brush != null && (tmp.Brush is SolidColorBrush))
                    {
                        model = tmp;
                        break;
                    }
                }
            }

            if (model == null || model.VisualObject == null)
            {
                return;
            }

            if (model.UserOperate == UserDrawOpreateType.DrawLine ||
                model.UserOperate == UserDrawOpreateType.DrawArrow ||
                model.UserOperate == UserDrawOpreateType.DrewEllipse ||
                model.OriUserOperate == UserDrawOpreateType.DrawLine ||
                model.OriUserOperate == UserDrawOpreateType.DrawArrow ||
                model.OriUserOperate == UserDrawOpreateType.DrewEllipse ||
                model.OriUserOperate == UserDrawOpreateType.Polygon ||
                model.UserOperate == UserDrawOpreateType.Polygon)
            {
                e.Cancel = true;
                return;
            }

            // The original entry stays untouched; the copy takes the same brush object and becomes
            // the current state by being appended last.
            var modelNew = model.CopyModel();
            modelNew.Brush = model.Brush;
            modelNew.IsPagePointHasValue = false;
            modelNew.Start = new Point(e.NewRectangle.X, e.NewRectangle.Y);
            modelNew.End = new Point(modelNew.Start.X + e.NewRectangle.Width, modelNew.Start.Y + e.NewRectangle.Height);

            if (modelNew.IsShowRect && modelNew.ShowOrder != null)
            {
                modelNew.ShowOrder.SetValue(InkCanvas.LeftProperty, modelNew.Start.X + 1);
                modelNew.ShowOrder.SetValue(InkCanvas.TopProperty, modelNew.Start.Y + 1);
            }

            modelNew.UserHistoryOperate = UserHistoryOperateEnum.Resize;
            UserPaintObjects.Add(modelNew);
        }

        /// <summary>
        /// Records a move of a selected element as a shifted copy. Example: OldRectangle at (10,20)
        /// and NewRectangle at (15,18) give v = (5,-2), so a copy's Start (10,20) becomes (15,18)
        /// and End shifts by the same amount.
        /// </summary>
        private void MainCanvas_SelectionMoving(object sender, InkCanvasSelectionEditingEventArgs e)
        {
            //这里背后的新Rect对象应该是通过创建oldRectangle的副本，然后用CD设置对应的值，返回给最上层的
            if (this.UserOperate == UserDrawOpreateType.Polygon)
            {
                return;
            }

            Point p = e.NewRectangle.Location;
            // The new top-left is converted to screen coordinates; if it reaches drawRectEndPoint
            // on X or Y, the move is cancelled.
            Point screenStart = mainCanvas.PointToScreen(p);
            if (screenStart.Y >= drawRectEndPoint.Y || screenStart.X >= drawRectEndPoint.X)
            {
                e.Cancel = true;
                return;
            }
            Vector vOld = new Vector(e.OldRectangle.Location.X, e.OldRectangle.Location.Y);
            Vector v = Vector.Subtract(new Vector(p.X, p.Y), vOld);
            Console.WriteLine($"MainCanvas_SelectionMoving:offset{v}");
            Console.WriteLine($"OldRectangle:{e.OldRectangle} NewRectangle:{e.NewRectangle}");

            //一个选中的对象
            VisualObjectModel model = null;
            var tempEle = mainCanvas.GetSelectedElements();
            foreach (var item in tempEle)
            {
                var target = item as FrameworkElement;
                if (target != null)
                {
                    var tmp = UserPaintObjects.Where(m => m.VisualObject != null && m.IsVisivile && m.VisualObject.Name == target.Name).LastOrDefault();
                    if (tmp != null && tmp.Brush != null && (tmp.Brush is SolidColorBrush))
                    {
                        model = tmp;
                        break;
                    }
                }
            }

            if (model == null || model.VisualObject == null)
            {
                return;
            }

            if (model.UserOperate == UserDrawOpreateType.Polygon || model.OriUserOperate == UserDrawOpreateType.Polygon)
            {
                // Polygons are shifted in place with no history entry and without setting
                // Left/Top, since the InkCanvas is already moving the element.
                UpdatePolygonData(model, v);
                return;
            }

            var modelNew = model.CopyModel();
            modelNew.Brush = model.Brush;
            modelNew.IsPagePointHasValue = false;
            modelNew.Start = new Point(modelNew.Start.X + v.X, modelNew.Start.Y + v.Y);
            modelNew.End = new Point(modelNew.End.X + v.X, modelNew.End.Y + v.Y);
            if (modelNew.IsShowRect && modelNew.ShowOrder != null)
            {
                modelNew.ShowOrder.SetValue(InkCanvas.LeftProperty, modelNew.Start.X + 1);
                modelNew.ShowOrder.SetValue(InkCanvas.TopProperty, modelNew.Start.Y + 1);
            }
            modelNew.UserHistoryOperate = UserHistoryOperateEnum.Move;
            UserPaintObjects.Add(modelNew);
        }

        /// <summary>
        /// Shifts a polygon model in place by the vector: Start, End and every page point move, and
        /// each point's IsPagePointHasValue is cleared. The order label moves from its current
        /// position rather than being reset to Start. Only with isUpdateVisual does it also set the
        /// element's Left/Top to the new Start. Non-polygon models and null are ignored.
        /// </summary>
        private void UpdatePolygonData(VisualObjectModel model, Vector tempVector, bool isUpdateVisual = false)
        {
            if (model == null)
            {
                return;
            }
            if (model.UserOperate == UserDrawOpreateType.Polygon || model.OriUserOperate == UserDrawOpreateType.Polygon)
            {
                model.Start = new Point(model.Start.X + tempVector.X, model.Start.Y + tempVector.Y);
                model.End = new Point(model.End.X + tempVector.X, model.End.Y + tempVector.Y);
                if (isUpdateVisual)
                {
                    model.VisualObject.SetValue(InkCanvas.LeftProperty, model.Start.X);
                    model.VisualObject.SetValue(InkCanvas.TopProperty, model.Start.Y);
                }
                foreach (var polygonItem in model.PagePoint)
                {
                    polygonItem.PointX = polygonItem.PointX + tempVector.X;
                    polygonItem.PointY = polygonItem.PointY + tempVector.Y;
                    polygonItem.IsPagePointHasValue = false;
                }

                if (model.IsShowRect && model.ShowOrder != null)
                {
                    double left = (double)model.ShowOrder.GetValue(InkCanvas.LeftProperty);
                    double top = (double)model.ShowOrder.GetValue(InkCanvas.TopProperty);
                    model.ShowOrder.SetValue(InkCanvas.LeftProperty, left + tempVector.X);
                    model.ShowOrder.SetValue(InkCanvas.TopProperty, top + tempVector.Y);
                }

                return;
            }
        }
        #endregion
        #region 拖动对象
        /// <summary>
        /// Starts a drag: stores the pointer position relative to rootCanvas as the base for the
        /// first offset and drops any leftover working copy.
        /// </summary>
        private void ControlDragBehavior2_DragBegun(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(rootCanvas);
            vectorDragStart = new Vector(p.X, p.Y);

            temModel = null;
        }

        /// <summary>
        /// Commits the working copy built by Dragging as one Move entry, so a whole drag produces a
        /// single history record. Unnamed sources and drags with no copy, such as polygon drags,
        /// add nothing.
        /// </summary>
        private void ControlDragBehavior2_DragFinished(object sender, MouseEventArgs e)
        {

            FrameworkElement target = e.Source as FrameworkElement;
            if (target == null || string.IsNullOrEmpty(target.Name))
            {
                return;
            }

            if (temModel != null)
            {

                if (temModel.UserOperate == UserDrawOpreateType.Polygon || temModel.OriUserOperate == UserDrawOpreateType.Polygon)
                {
                    temModel = null;
                    return;
                }

                temModel.UserHistoryOperate = UserHistoryOperateEnum.Move;
                UserPaintObjects.Add(temModel);
                temModel = null;
            }
        }
        /// <summary>
        /// 这里需要把拖动操作记录下来以方便撤销和反做操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ControlDragBehavior2_Dragging(object sender, MouseEventArgs e)
        {

            // Only named sources are handled, since the model is found by element name.
            FrameworkElement target = e.Source as FrameworkElement;
            if (target == null || string.IsNullOrEmpty(target.Name))
            {
                return;
            }

            //最后向右向下偏移值
            Point p = e.GetPosition(rootCanvas);
            // Example: from a stored (100,100), a pointer at (105,98) gives an offset of (5,-2)
            // and becomes the new base.
            Vector curent = new Vector(p.X, p.Y);
            Vector getOffset = Vector.Subtract(curent, vectorDragStart);
            vectorDragStart = curent;
            if (temModel == null)
            {

                // Looked up only on the first event of a drag; later events reuse temModel. The
                // last matching entry is the current state.
                var model = UserPaintObjects.Where(v => v.VisualObject != null && !v.IsRemoved && v.IsVisivile && v.VisualObject.Name == target.Name).LastOrDefault();
                if (model == null)
                {
                    return;
                }

                // Polygons are moved in place, visual included, on every event and never get a
                // working copy, so each event repeats this lookup.
                if (model.UserOperate == UserDrawOpreateType.Polygon || model.OriUserOperate == UserDrawOpreateType.Polygon)
                {
                    UpdatePolygonData(model, getOffset, true);
                    return;
                }

                //数据也要反应到polygon上   如果我对其他对象做拖动操作呢？复制对象 做为支持历史操作的中转变量 中转对象始终只有一个 使用完后置空等待再次赋值
                temModel = model.CopyModel();
                temModel.Brush = model.Brush;
                temModel.IsPagePointHasValue = false;
            }

            temModel.Start = new Point(temModel.Start.X + getOffset.X, temModel.Start.Y + getOffset.Y);
            temModel.End = new Point(temModel.End.X + getOffset.X, temModel.End.Y + getOffset.Y);
            // Path elements are placed 15 units up and left of the smaller Start and End
            // coordinates; e.g. Start (50,60) and End (20,90) give Left 5, Top 45.
            if (temModel.VisualObject is System.Windows.Shapes.Path)
            {
                var path = temModel.VisualObject as System.Windows.Shapes.Path;
                if (path == null)
                {
                    return;
                }
                double left = Math.Min(temModel.Start.X, temModel.End.X) - 15;
                double top = Math.Min(temModel.Start.Y, temModel.End.Y) - 15;
                path.SetValue(InkCanvas.TopProperty, top);
                path.SetValue(InkCanvas.LeftProperty, left);
            }
            else
            {
                if (temModel.IsShowRect && temModel.ShowOrder != null)
                {
                    temModel.ShowOrder.SetValue(InkCanvas.LeftProperty, temModel.Start.X + 1);
                    temModel.ShowOrder.SetValue(InkCanvas.TopProperty, temModel.Start.Y + 1);
                }

                // Other elements sit with their top-left at Start, and the order label sits one
                // unit inside that corner.
                temModel.VisualObject.SetValue(InkCanvas.LeftProperty, temModel.Start.X);
                temModel.VisualObject.SetValue(InkCanvas.TopProperty, temModel.Start.Y);
            }

            //记录了更改细节
            temModel.UserHistoryOperate = UserHistoryOperateEnum.Move;

            // Marking the event handled stops it from routing further during the drag.
            e.Handled = true;
        }


        #endregion

        #endregion
        /// <summary>
        /// The parameterless constructor runs first, so these flags replace its defaults. Show mode
        /// overrides the temp flag: (true, true) gives IsTempModel false and IsShowMode true, while
        /// (true, false) keeps IsTempModel true.
        /// </summary>
        public MaskWindow(bool isTempModel, bool isShowModel) : this()
        {
            maskViewModel.IsTempModel = isShowModel ? false : isTempModel;
            maskViewModel.IsShowMode = isShowModel;
        }

        /// <summary>
        /// A ConcurrentDictionary, so storyboards can be added and looked up by key without
        /// separate locking.
        /// </summary>
        ConcurrentDictionary<string, Storyboard> storyDic = new ConcurrentDictionary<string, Storyboard>();
        int moveStepLength = 3;
        int indexPlay = -1;
    }
}

/*
 * Runs a full-screen overlay that darkens the screen except for a rectangle cut out by the user's
 * drag, and hosts an ink canvas for drawing annotations on top. The constructor wires window,
 * canvas and an application-wide Windows Forms message filter, whose drag event reshapes the
 * cut-out against the full-window geometry built in Loaded, and the Closed handler unhooks the
 * same set. Each ink stroke change, each drawn object and each erase is recorded in
 * UserPaintObjects, with IDs kept in HistoryList in the order the changes happen. Left clicks on
 * the canvas either clear the current selection or, in erase mode, hide the first object under the
 * pointer and renumber the remaining mask rectangles. Polygons are edited by swapping the shape
 * for draggable vertex controls held in the canvas's DataModels, and the polygon click routine
 * decides when that edit ends.
 */
using DragControlDragBehavior = SELMELIO.SpotLightLib.SpotLight.Behaviors.DragControlDragBehavior;
using ZenlaNix.SpotLight.UserControls;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Controls.Adorners;
using SELMELIO.Controls.CustomControl;
using SELMELIO.Enums;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using SELMELIO.Windows.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Concurrent;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : FrameworkBaseWindow,IDisposable,ICardPlayer
    {
        /// <summary>
        /// Becomes the DataContext in the constructor; its IsShowMode and IsTempModel flags decide
        /// whether the toolbar is shown and whether drags reshape the cut-out.
        /// </summary>
        private MaskViewModelNew maskViewModel = new MaskViewModelNew();
        public bool IsNeedScalPDF { get; set; }
        public bool IsPagePointHasValue { get; set; }
        public double PageLeftPointX { get; set; }
        public double PageLeftPointY { get; set; }
        public double PageRightPointX { get; set; }
        public double PageRightPointY { get; set; }
        public int CurrentPageIndex { get; set; }
        public int RightPageIndex { get; set; }

        private PointControl pointControlLeftTop;
        private PointControl pointControlTop;
        private PointControl pointControlRightTop;
        private PointControl pointControlRight;
        private PointControl pointControlBottomRight;
        private PointControl pointControlBottom;
        private PointControl pointControlBottomLeft;
        private PointControl pointControlLeft;

        public UserDrawOpreateType UserOperate { get; set; }
        public bool IsSpotlight { get; set; }

        /// <summary>
        /// Exposes the selection's first corner read-only; UserClickLeftButton pairs it with the
        /// end point to build the cut-out rectangle.
        /// </summary>
        public Point DrawRectStartPoint
        {
            get { return this.drawRectStartPoint; }
            private set { this.drawRectStartPoint = value; }
        }

        public Point DrawRectEndPoint
        {
            get { return this.drawRectEndPoint; }
            private set { this.drawRectEndPoint = value; }
        }

        public bool IsUserDragPDFMove
        {
            get { return this.isUserDragPDFMoveRect; }
            private set { this.isUserDragPDFMoveRect = value; }
        }

        public bool IsScalCompleted { get; set; }

        public System.Drawing.Point PDFLeftScreenCornerPoint = new System.Drawing.Point(0, 0);
        public System.Drawing.Point PDFRightScreenCornerPoint = new System.Drawing.Point(0, 0);
        /// <summary>
        /// These handlers are public delegate fields rather than events, so any holder of the
        /// window can assign or replace them outright.
        /// </summary>
        public System.EventHandler<FullScreenEventArgs> WhenUserClickZoomInHandler;
        public System.EventHandler<FullScreenEventArgs> WhenUserClickZoomOutHandler;
        public Action<System.Windows.Point, System.Windows.Point, MaskWindowNew> MoveCenterHandler;
        public Action<bool, bool> ReOpenMaskWindowHandler;
        public Action<bool> UserDragPdfMove;
        public Action<FillRectDataRoot> SaveAction;
        public Action<Window,FillRectDataRoot> SaveAsAction;

        private System.Guid mohuGuid = new System.Guid("5C3B789C-CF2E-B6ED-4EE4-4C80CB037D9D");

        public Action PlayCompleted;

        #region 成员变量
        private InkCanvasChildItem visualObjectModel = null;
        /// <summary>
        /// Holds every drawn object plus one entry per batch of added or removed strokes, so it
        /// grows with history and is not a list of what is currently visible.
        /// </summary>
        public List<InkCanvasChildItem> UserPaintObjects = new List<InkCanvasChildItem>();
        /// <summary>
        /// IDs of recorded changes in the order they happened; each stroke entry in
        /// UserPaintObjects pushes its ID here.
        /// </summary>
        public List<string> HistoryList = new List<string>();
        private bool isScaled = false;
        public bool isDrawRectCompleted = false;
        private bool isBeginSelectRect = false;
        /// <summary>
        /// Reused on every drag update; its rectangle is subtracted from oriRectGeometry to make
        /// the visible hole.
        /// </summary>
        private System.Windows.Media.RectangleGeometry drawRect = new System.Windows.Media.RectangleGeometry();
        private System.Windows.Point drawRectStartPoint;
        private System.Windows.Point drawRectEndPoint;
        private bool isUserDragPDFMoveRect = false;
        /// <summary>
        /// Full-window rectangle created in Loaded; it is the base shape the selection is cut from,
        /// so drag updates rely on Loaded having run.
        /// </summary>
        private System.Windows.Media.RectangleGeometry oriRectGeometry;
        public bool isScaleOperate = false;
        public bool isCallMove = false;
        public bool isCallMoveStep3 = false;
        private GlobalHandler globalClick;
        private System.Windows.Controls.InkCanvasEditingMode userEditingMode;
        private double scale = 1.0;
        private bool isUserDragResize = false;
        private Vector vectorDragStart;
        private bool isUserDragMoveRect = false;
        private System.Windows.Ink.DrawingAttributes tempDa;
        private bool isClickInInkCanvas = false;
        private DataModel dataModel;
        private UserDrawOpreateType tempDrawOperateType;
        private bool isSelected = false;
        private Vector endLongShoot;
        private Vector longShootDragMoveStart;
        private Vector dragMoverStart;
        /// <summary>
        /// While true, Strokes_StrokesChanged returns at once, so stroke changes made in this state
        /// leave no history entries.
        /// </summary>
        private bool isRevertOpt = false;
        private string imageFilePath = "";
        private string backgroundColor = "";
        private bool isClearBg = false;
        private bool isEmbedResource = false;
        private bool isLongShoot = false;
        private double longImageHeight = 0;
        private int baseObjectCount = -1;
        private string localImagePath = string.Empty;
        public string courseId = string.Empty;
        private int indexPlay = -1;
        private int moveStepLength = 3;
        private bool isIniCompleted = false;
        private int imageWTemp;
        private int imageHTemp;
        private bool _disposed;
        /// <summary>
        /// Thread-safe map of storyboards keyed by string.
        /// </summary>
        private ConcurrentDictionary<string, Storyboard> storyDic = new ConcurrentDictionary<string,Storyboard>();
        #endregion

        public MaskWindowNew()
        {
            // Starts in non-show, temporary mode with ink editing off, so the canvas takes no ink
            // until a tool changes EditingMode.
            this.InitializeComponent();
            this.DataContext = this.maskViewModel;
            this.maskViewModel.IsShowMode = false;
            this.maskViewModel.IsTempModel = true;
            this.mainCanvas.EditingMode = System.Windows.Controls.InkCanvasEditingMode.None;
            this.Loaded += MaskWindow_Loaded;
            this.PreviewKeyDown += MaskWindow_PreviewKeyDown;
            this.globalClick = new GlobalHandler();
            // The filter sees mouse messages for the whole application, not only this window; it
            // stays registered, holding a handler that references this window, until Closed
            // removes it.
            System.Windows.Forms.Application.AddMessageFilter(this.globalClick);
            this.globalClick.WhenUserDragedHandler += UserClickLeftButton;
            this.PreviewMouseLeftButtonDown += MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove += MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp1;
            this.PreviewMouseWheel += MaskWindowNew_PreviewMouseWheel;
            this.mainCanvas.MouseLeftButtonDown += MainCanvas_MouseLeftButtonDown;
            this.mainCanvas.PreviewMouseLeftButtonDown += MainCanvas_PreviewMouseLeftButtonDown;
            this.mainCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
            this.Closed += MaskWindow_Closed;

            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            // The moved event is static and outlives any window, so removing before adding keeps
            // this instance from being subscribed twice; Closed removes it again.
            PointControl.WhenPointControlMovedHandler += UserDragMove;
        } 

        private void MaskWindow_Closed(object sender, EventArgs e)
        {
            this.PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            this.PreviewMouseWheel -= MaskWindowNew_PreviewMouseWheel;
            this.Loaded -= MaskWindow_Loaded;
            this.PreviewKeyDown -= MaskWindow_PreviewKeyDown;
            System.Windows.Forms.Application.RemoveMessageFilter(this.globalClick);
            // The drag handler is detached before the field is cleared, because after clearing
            // there is no reference left to unsubscribe through.
            this.globalClick.WhenUserDragedHandler -= UserClickLeftButton;
            this.globalClick = null;
            this.PreviewMouseLeftButtonDown -= MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp -= MaskWindow_PreviewMouseLeftButtonUp1;
            this.mainCanvas.MouseLeftButtonDown -= MainCanvas_MouseLeftButtonDown;
            this.mainCanvas.PreviewMouseLeftButtonDown -= MainCanvas_PreviewMouseLeftButtonDown;
            this.mainCanvas.Strokes.StrokesChanged -= Strokes_StrokesChanged;
            this.Closed -= MaskWindow_Closed;

            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            // Drops the background brush so the closed window no longer holds it.
            this.backgroundGrid.Background = null;
        }

        private void Strokes_StrokesChanged(object sender, System.Windows.Ink.StrokeCollectionChangedEventArgs e)
        {
            // Changes made while reverting are not recorded, so undoing history does not itself
            // add new history.
            if (this.isRevertOpt)
            {
                return;
            }
            var strokeId = string.Empty;
            // Each added batch becomes one visible item with an Add operation and a fresh
            // 32-hex-digit ID; Order -1 gives it no mask number, so erasing it later makes
            // ResetOrder do nothing.
            if (e.Added != null && e.Added.Count > 0)
            {
                strokeId = Guid.NewGuid().ToString("N");
                this.UserPaintObjects.Add(new InkCanvasChildItem { 
                ID = strokeId,
                IsVisivile = true,
                GroupId = mainCanvas.GroupId,
                UserHistoryOperate = SELMELIO.Models.UserHistoryOperateEnum.Add,
                UserOperate = UserDrawOpreateType.Ink,
                IsStroke = true,
                IsRemoved = false,
                Strokes = e.Added,
                IsAddStroke = true,
                Order=-1
                });
                this.HistoryList.Add(strokeId);
            }
          
            // A single event can carry both added and removed strokes, for example when erasing
            // splits a stroke; that yields two entries, the added one recorded first, each with
            // its own ID.
            if (e.Removed != null && e.Removed.Count > 0)
            {
                strokeId = Guid.NewGuid().ToString("N");
                this.UserPaintObjects.Add(new InkCanvasChildItem {
                    ID = strokeId,
                    IsVisivile=false,
                    GroupId=mainCanvas.GroupId,
                    UserHistoryOperate = SELMELIO.Models.UserHistoryOperateEnum.Remove,
                    UserOperate = UserDrawOpreateType.Ink,
                    IsStroke = true,
                    IsRemoved=true,
                    Strokes=e.Removed,
                    IsAddStroke=false,
                    Order=-1
                });
                this.HistoryList.Add(strokeId);
            }
        }

        public MaskWindowNew(bool isTempModel, bool isShowModel):this()
        {
            // Show mode forces temporary mode off: (true, true) gives temp false and show true,
            // while (true, false) gives temp true and show false. this() runs first, so all event
            // wiring is already in place.
            this.maskViewModel.IsTempModel = isShowModel ? false : isTempModel;
            this.maskViewModel.IsShowMode = isShowModel;
        }

        private void MainCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Converted to screen coordinates so each child item can map it into its own space
            // with PointFromScreen before hit-testing.
            Point mousePoint = this.PointToScreen(e.GetPosition(this));
            // Selection branch: runs only when something is selected and the click came through
            // the InkCanvas itself.
            if (this.isSelected && (e.Source is InkCanvas))
            {
                // A click on the Border of an item that is already user-selected keeps the
                // selection, so the user can grab and move that item.
                if (e.OriginalSource is Border)
                {
                    var s = e.OriginalSource as FrameworkElement;
                    if (s != null)
                    {
                        if (s.DataContext != null)
                        {
                            var childItem = s.DataContext as InkCanvasChildItem;
                            if (childItem != null)
                            {
                                if (childItem.IsUserSelected)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                
                this.isSelected = false;
                // Any other click clears the selection flags on every paint object.
                foreach (var model in this.UserPaintObjects.Where(v => v.IsSelected || v.IsUserSelected))
                {
                    model.IsSelected = false;
                    model.IsUserSelected = false;
                }
                // If polygon vertex editing is active (DataModels not empty) the tool drops to
                // None; otherwise the tool saved before selecting is restored, together with the
                // saved editing mode.
                this.UserOperate = this.mainCanvas.DataModels.Count>0?UserDrawOpreateType.None:this.tempDrawOperateType;
                this.mainCanvas.EditingMode = this.userEditingMode;
                this.mainCanvas.Cursor = Cursors.Arrow;
            }
            else
            {
                // Erase mode walks visible objects in list order and acts only on the first one
                // whose content is hit, so one click erases at most one object.
                if (this.UserOperate == UserDrawOpreateType.Erase)
                {
                    foreach (var model in this.UserPaintObjects.Where(vm=>vm.IsVisible))
                    {
                        Point pointInControl = model.PointFromScreen(mousePoint);
                        var x = model.InputHitTest(pointInControl);
                        if (x is FrameworkElement)
                        {
                            if (model == null)
                            {
                                return;
                            }
                            model.IsUserSelected = false;
                            // The object is flagged removed before ResetOrder runs, so the
                            // renumbering loop skips it and only the surviving masks shift.
                            model.IsRemoved = true;
                            model.Visibility = Visibility.Collapsed;
                            // Only mask rectangles (IsShowRect) pass their number; anything else
                            // passes -1, which ResetOrder ignores.
                            int temp = -1;
                            if (model.IsShowRect)
                            {
                                temp = model.Order;
                            }
                            model.AddHistory(true);
                            //add rect history
                            ResetOrder(temp);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renumbers live mask rectangles and does nothing unless order is above zero. When
        /// removing, masks numbered below order keep their number and the rest drop by one: with
        /// masks 1, 2, 3, 4 and mask 2 already flagged removed, the others become 1, 2, 3. When
        /// isRemove is false every live mask goes up by one, whatever its number.
        /// </summary>
        private void ResetOrder(int order, bool isRemove = true)
        {
            if (order > 0)
            {
                //处理遮罩窗口的编号变化
                int len = 0;
                foreach (var v in UserPaintObjects)
                {
                    if (v.IsShowRect && (!v.IsRemoved))
                    {
                        //执行擦除操作
                        if (isRemove)
                        {
                            if (v.Order < order)
                            {
                                len++;
                                continue;
                            }
                            else
                            {
                                v.Order -= 1;
                                len++;
                                continue;
                            }
                        }
                        else
                        {
                            v.Order += 1;
                            len++;
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the toolbar check state and the brush to match a restored tool. Without a brush,
        /// pen and text tools default to red, while masks and polygons default to white. The
        /// chained assignment gives both view-model properties the same brush instance.
        /// </summary>
        private void ReSetSelectOperate(UserDrawOpreateType userDrawOpreate,System.Windows.Media.Brush brush=null)
        {
            switch (userDrawOpreate)
            {
                case UserDrawOpreateType.Rect:
                    this.maskViewModel.IsDrawRectChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush=this.maskViewModel.SelectPenColor=brush==null?new SolidColorBrush(Colors.Red):brush;
                    break;
                case UserDrawOpreateType.Ellipse:
                    this.maskViewModel.IsDrawEllpChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.DrawLine:
                    this.maskViewModel.IsDrawLineChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.Ink:
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.IsDrawFreelineChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.Erase:
                    this.maskViewModel.IsRubberChecked = true;
                    break;
                case UserDrawOpreateType.PrintCode:
                    break;
                case UserDrawOpreateType.AddText:
                    this.maskViewModel.IsTextChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectedFontColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.None:
                    break;
                case UserDrawOpreateType.DrawSpotLine:
                    this.maskViewModel.IsDrawSpotLineChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.DrawArrow:
                    this.maskViewModel.IsDrawArrowChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.Freeze:
                    break;
                case UserDrawOpreateType.Magnifier:
                    break;
                case UserDrawOpreateType.Mosaic:
                    this.maskViewModel.IsOperateChecked = true;
                    // isClearBg picks which of the first two blur toggles is checked, while
                    // Polygon below checks only the third; both default to a white brush.
                    this.maskViewModel.IsMoHuChecked = !this.isClearBg;
                    this.maskViewModel.IsMoHu2Checked = this.isClearBg;
                    this.maskViewModel.IsMoHu3Checked = false;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectedColor = brush == null ? new SolidColorBrush(Colors.White) : brush;
                    break;
                case UserDrawOpreateType.ColorPicker:
                    break;
                case UserDrawOpreateType.PolygonLine:
                    break;
                case UserDrawOpreateType.CurveLine:
                    break;
                case UserDrawOpreateType.Polygon:
                    this.maskViewModel.IsOperateChecked = true;
                    this.maskViewModel.IsMoHuChecked = false;
                    this.maskViewModel.IsMoHu2Checked = false;
                    this.maskViewModel.IsMoHu3Checked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectedColor = brush == null ? new SolidColorBrush(Colors.White) : brush;
                    break;
                case UserDrawOpreateType.Curve:
                    break;
                default:
                    break;
            }
        }

        #region 窗口事件
        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The toolbar stays visible only in show mode with temporary mode off; every other
            // combination hides it.
            if ((!this.maskViewModel.IsShowMode) || (this.maskViewModel.IsTempModel))
            {
                this.toolBar.Visibility = System.Windows.Visibility.Hidden;
            }
            // Create the physical area to be occupied by the rectangle.
            this.oriRectGeometry = new System.Windows.Media.RectangleGeometry();
            // Built here because ActualWidth and ActualHeight are known only after layout; the
            // extra 100 in height carries the mask past the bottom edge. Until a selection is
            // drawn the whole window is covered.
            this.oriRectGeometry.Rect = new System.Windows.Rect(new System.Windows.Point(0, 0), new System.Windows.Point(this.ActualWidth, this.ActualHeight + 100));
            // Add the rectangle to the Path.
            this.mainPath.Data = this.oriRectGeometry;
            this.mainCanvas.ForceCursor = true;
            // Syncs the slider to the view model's line width before SetDrawingAttributes applies
            // the drawing settings.
            this.slider_LineWidth.Value = this.maskViewModel.LineWidth;
            SetDrawingAttributes();
        }

        
        // 用户单击鼠标左键
        private void UserClickLeftButton(object sender, MouseEventArgs e)
        {
            if (IsUserDragPDFMove)
            {
                return;
            }
            if (!this.maskViewModel.IsShowMode)
            {
                if (!this.isDrawRectCompleted && this.isBeginSelectRect)
                {
                    this.drawRectEndPoint = e.GetPosition(mainCanvas);
                    // An end point of exactly (7, 7) is skipped, leaving the previous cut-out
                    // unchanged.
                    if (this.drawRectEndPoint.X == 7 && this.drawRectEndPoint.Y == 7)
                    {
                        return;
                    }
                    // The two-point Rect constructor normalises the corners, so dragging up and
                    // left works: start (100, 100) and end (40, 60) give x 40, y 60, width 60,
                    // height 40.
                    this.drawRect.Rect = new System.Windows.Rect(this.drawRectStartPoint, this.drawRectEndPoint);
                    // Add the rectangle to the Path.
                    this.mainPath.Data = System.Windows.Media.Geometry.Combine(this.oriRectGeometry, drawRect, System.Windows.Media.GeometryCombineMode.Exclude, null);
                    // Moves the toolbar to follow the current drag end point.
                    this.RefreshTooBarPosion(drawRectEndPoint);
                }
            }           
        }

        /// <summary>
        /// Returns true when polygon editing consumed the click. A double click ends drawing of a
        /// new point if one is in progress, or else opens the clicked polygon for vertex editing;
        /// it is marked handled and returns true except when the source is a non-polygon item. A
        /// single click during vertex editing returns true either way: on a vertex it leaves the
        /// drag to proceed, elsewhere it restores the path first.
        /// </summary>
        private bool ProcessPloygon(MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                // Double-clicking while new points are being added finishes the polygon instead of
                // opening another one.
                if (mainCanvas.IsDrawNewPoint && (mainCanvas.DataModels.Count>0))
                {
                    mainCanvas.IsDrawNewPoint = false;
                    ReStorePath();
                }
                else
                {
                    if ((e.Source is InkCanvasChildItem))
                    {
                        var temp = e.Source as InkCanvasChildItem;
                        if (temp != null)
                        {
                            // Items that are not polygons now and were not polygons originally are
                            // left to other handlers.
                            if ((temp.UserOperate != UserDrawOpreateType.Polygon) && (temp.OriUserOperate != UserDrawOpreateType.Polygon))
                            {
                                return false;
                            }
                            temp.IsSelected = false;
                            temp.IsUserSelected = false;
                            // Any vertex edit already open is restored before a new one starts, so
                            // DataModels never holds two polygons at once through this path.
                            if (mainCanvas.DataModels != null && mainCanvas.DataModels.Count > 0)
                            {
                                ReStorePath();
                            }
                            ShowAsPointControl(temp);
                        }
                    }
                }                
                e.Handled = true;
                return true;
            }
            else
            {
                // Only the first data model's vertices are tested, matching the single edit opened
                // by ShowAsPointControl.
                if (mainCanvas.DataModels.Count > 0 && !mainCanvas.IsDrawNewPoint)
                {
                    Point mousePoint = this.PointToScreen(e.GetPosition(this));
                    bool isHandle = false;
                    foreach (var item in mainCanvas.DataModels[0].PointControls)
                    {
                        Point pointInControl = item.PointFromScreen(mousePoint);
                        var x = item.InputHitTest(pointInControl);
                        if (x is FrameworkElement)
                        {
                            isHandle = true;
                            break;                            
                        }
                    }
                    // A hit on a vertex leaves the edit open so the drag behaviour can move that
                    // point.
                    if (isHandle)
                    {
                        return true;
                    }
                    // A click anywhere else ends vertex editing by restoring the path.
                    ReStorePath();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Static, so one lock is shared by every window instance and vertex set-up runs one call
        /// at a time across all of them.
        /// </summary>
        private static object PolygonLocker = new object();
        /// <summary>
        /// Replaces a polygon with one draggable control per vertex. It hides the polygon, turns
        /// ink editing off, records the polygon as the canvas's current ID and registers the
        /// controls in DataModels, where ProcessPloygon finds them. Null and non-polygon items are
        /// ignored.
        /// </summary>
        private void ShowAsPointControl(InkCanvasChildItem model)
        {
            lock (PolygonLocker)
            {
                if (model == null)
                {
                    return;
                }
                if ((model.UserOperate != UserDrawOpreateType.Polygon) && (model.OriUserOperate != UserDrawOpreateType.Polygon))
                {
                    return;
                }
                // The parsed points are relative to the item, so the item's InkCanvas Left and Top
                // are added below to reach canvas coordinates.
                var lastPoints = mainCanvas.GetPointsFromString((model as InkCanvasChildItem).PathGeometryData);
                DataModel data = new DataModel();
                data.ID = model.ID;
                data.Name = model.Name;
                model.Visibility = Visibility.Collapsed;
                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                mainCanvas.CurrentId = model.ID;
                var left = (double)model.GetValue(InkCanvas.LeftProperty);
                var top = (double)model.GetValue(InkCanvas.TopProperty);
                foreach (var point in lastPoints)
                {
                    DragPointControl ctrl = new DragPointControl();
                    // Page-mapping data is copied from the PagePoint entry whose coordinates equal
                    // the vertex exactly; a vertex with no exact match keeps the control's
                    // defaults.
                    var temp = model.PagePoint.Where(a => (a.PointX == point.X) && (a.PointY == point.Y)).FirstOrDefault();
                    if (temp != null)
                    {
                        ctrl.IsPagePointHasValue = temp.IsPagePointHasValue;
                        ctrl.PagePointX = temp.PagePointX;
                        ctrl.PagePointY = temp.PagePointY;
                        ctrl.CurrentPageIndex = temp.CurrentPageIndex;
                    }
                    DragControlDragBehavior dragBehavior = new DragControlDragBehavior();
                    System.Windows.Interactivity.Interaction.GetBehaviors(ctrl).Add(dragBehavior);
                    ctrl.Height = 10;
                    ctrl.Width = 10;
                    // Offsetting by half the 10-pixel size centres each control on its vertex:
                    // vertex (20, 30) in an item at left 100, top 50 gives ControlPoint (120, 80)
                    // and places the control at (115, 75).
                    ctrl.ControlPoint = new Point(point.X + left, point.Y + top);
                    ctrl.SetValue(InkCanvas.LeftProperty, ctrl.ControlPoint.X - 5);
                    ctrl.SetValue(InkCanvas.TopProperty, ctrl.ControlPoint.Y - 5);
                    // Each control carries the polygon's ID so edited points can be tied back to
                    // the shape.
                    ctrl.ID = model.ID;
                    mainCanvas.Children.Add(ctrl);
                    data.PointControls.Add(ctrl);
                }
                mainCanvas.DataModels.Add(data);
                mainCanvas.InvalidateVisual();
                // Clearing the tool stops the next click from starting a new drawing while
                // vertices are being edited.
                UserOperate = UserDrawOpreateType.None;
            }            
        }


        #endregion

    }
}

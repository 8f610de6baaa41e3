/*
 * A full-screen WPF overlay in which the user drags out a rectangle that is cut as a hole from a
 * covering path, then annotates on an InkCanvas with free strokes, shapes, text, region fills and
 * editable polygons. The constructor wires window, canvas, static and application-wide mouse
 * handlers, and the Closed handler detaches the same set again. Each stroke addition or removal
 * and each eraser hit is recorded in UserPaintObjects, with its ID appended to HistoryList, so the
 * two lists together hold the action history. A polygon is either a finished child item or a set
 * of draggable point controls kept in mainCanvas.DataModels. ShowAsPointControl and ReStorePath
 * switch between these two forms under one shared lock.
 */
using SELMELIO.Controls;
using SELMELIO.Controls.Adorners;
using SELMELIO.DataAnalytics;
using SELMELIO.Enums;
using SELMELIO.HttpProxy;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SpotLightLib.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using UserDrawOpreateType = SELMELIO.Enums.UserDrawOpreateType;
using SELMELIO.SpotLightLib.SpotLight.View;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using ZenlaNix.SpotLight.UserControls;
using ZenlaNix.SpotLight.Common;
using ZenlaNix.SpotLight.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Interactivity;

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// MaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : Window, IDisposable
    {
        #region 成员变量
        PointControl pointControlLeftTop, pointControlTop, pointControlRightTop, pointControlRight, pointControlBottomRight, pointControlBottom, pointControlBottomLeft, pointControlLeft;

        public System.EventHandler<FullScreenEventArgs> WhenUserClickZoomInHandler = null;
        public System.EventHandler<FullScreenEventArgs> WhenUserClickZoomOutHandler = null;
        public Action<bool, bool> ReOpenMaskWindowHandler;

        /// <summary>
        /// Bound as the DataContext; the constructors set IsShowMode and IsTempModel on it before
        /// Loaded reads them to decide toolbar visibility.
        /// </summary>
        MaskViewModelNew maskViewModel = new MaskViewModelNew();
        Guid mohuGuid = new Guid("5C3B789C-CF2E-B6ED-4EE4-4C80CB037D9D");

        InkCanvasChildItem visualObjectModel; //会话模型
        /// <summary>
        /// Holds one record per recorded action, including removal records, so items stay in the
        /// list after they are erased or deleted.
        /// </summary>
        public List<InkCanvasChildItem> UserPaintObjects = new List<InkCanvasChildItem>();
        /// <summary>
        /// IDs in the order actions happened; the eraser re-appends an existing item's ID, so the
        /// same ID can appear more than once.
        /// </summary>
        public List<string> HistoryList = new List<string>();

        /// <summary>
        /// 用户正在操作
        /// </summary>
        public UserDrawOpreateType UserOperate { get; set; }

        private bool isScaled = false;
        /// <summary>
        /// The rectangle the user is dragging; it is subtracted from oriRectGeometry to form the
        /// visible hole in mainPath.
        /// </summary>
        RectangleGeometry drawRect = new RectangleGeometry();
        public bool isDrawRectCompleted = false;//用户是否完成了点击正方形确认最终的可操作边框界面
        private bool isBeginSelectRect = false; //判断用户是否正在拉取边框
        private Point drawRectStartPoint;
        private Point drawRectEndPoint;
        private RectangleGeometry oriRectGeometry;
        private double scale = 1;
        private String imageFilePath = "";
        private String backgroundColor = "";

        /// <summary>
        /// 记录编辑会话初始化对象的数量
        /// </summary>
        private int baseObjectCount = -1;

        /// <summary>
        /// 用户点击事件
        /// </summary>
        GlobalHandler globalClick;
        /// <summary>
        /// 用户编辑模式
        /// </summary>
        private InkCanvasEditingMode userEditingMode;

        private bool isUserDragResize = false;
        private Vector vectorDragStart;
        private bool isUserDragMoveRect = false; //是否鼠标按住边框四角的圆圈或者中点的圆圈拉伸
        DrawingAttributes tempDa;
        bool isClickInInkCanvas = false;

        string localImagePath = string.Empty;
        public string courseId = string.Empty;
        DataModel dataModel;
        private UserDrawOpreateType tempDrawOperateType;
        private bool isSelected;
        int indexPlay = -1;
        int moveStepLength = 3;
        Vector endLongShoot;
        Vector longShootDragMoveStart;
        Vector dragMoverStart;
        private bool isRevertOpt = false;
        private bool isClearBg;
        private bool isEmbedResource;
        double longImageHeight = 0;
        ConcurrentDictionary<string, Storyboard> storyDic = new ConcurrentDictionary<string, Storyboard>();
        private bool isIniCompleted = false;
        private int imageWTemp;
        private int imageHTemp;
        private bool _disposed;
        FillRectDataRoot fillRectDataRoot;
        private bool isSaveSuccess;
        private bool isSaveed;
        private double targetScreenX;
        private double targetScreenY;

        #endregion

        /// <summary>
        /// Read-only outside the window; the methods below write the backing field directly rather
        /// than going through the private setter.
        /// </summary>
        public Point DrawRectStartPoint
        {
            get { return drawRectStartPoint; }
            private set { drawRectStartPoint = value; }
        }

        public Point DrawRectEndPoint
        {
            get { return drawRectEndPoint; }
            private set { drawRectEndPoint = value; }
        }

        /// <summary>
        /// Starts in edit mode (IsShowMode false, IsTempModel true) with ink editing off; the
        /// two-argument constructor chains here and then overrides both flags.
        /// </summary>
        public MaskWindowNew()
        {
            InitializeComponent();
            DataContext = maskViewModel;
            maskViewModel.IsShowMode = false;
            maskViewModel.IsTempModel = true;
            mainCanvas.EditingMode = InkCanvasEditingMode.None;
            Loaded += MaskWindow_Loaded;
            PreviewKeyDown += MaskWindow_PreviewKeyDown;
            globalClick = new GlobalHandler();
            // The message filter receives mouse messages from the application message loop and
            // forwards drags to UserClickLeftButton through WhenUserDragedHandler.
            System.Windows.Forms.Application.AddMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler += UserClickLeftButton;
            PreviewMouseLeftButtonDown += MaskWindow_PreviewMouseLeftButtonDown;
            PreviewMouseMove += MaskWindow_PreviewMouseMove1;
            PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp1;
            PreviewMouseWheel += MaskWindowNew_PreviewMouseWheel;
            mainCanvas.MouseLeftButtonDown += MainCanvas_MouseLeftButtonDown;
            mainCanvas.PreviewMouseLeftButtonDown += MainCanvas_PreviewMouseLeftButtonDown;
            mainCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
            this.Closed += MaskWindow_Closed;
            // The event is reached through the type name and so is static; removing before adding
            // keeps this instance subscribed at most once, and the static event references the
            // window until Closed removes the handler.
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            PointControl.WhenPointControlMovedHandler += UserDragMove;
        }

        /// <summary>
        /// Undoes the constructor's wiring. The message filter and the static PointControl event
        /// must be released here, because both would otherwise keep delivering input to a closed
        /// window and keep it reachable.
        /// </summary>
        private void MaskWindow_Closed(object sender, EventArgs e)
        {
            PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            PreviewMouseWheel -= MaskWindowNew_PreviewMouseWheel;
            Loaded -= MaskWindow_Loaded;
            PreviewKeyDown -= MaskWindow_PreviewKeyDown;
            System.Windows.Forms.Application.RemoveMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler -= UserClickLeftButton;
            globalClick = null;
            PreviewMouseLeftButtonDown -= MaskWindow_PreviewMouseLeftButtonDown;
            PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            PreviewMouseLeftButtonUp -= MaskWindow_PreviewMouseLeftButtonUp1;
            mainCanvas.MouseLeftButtonDown -= MainCanvas_MouseLeftButtonDown;
            mainCanvas.PreviewMouseLeftButtonDown -= MainCanvas_PreviewMouseLeftButtonDown;
            mainCanvas.Strokes.StrokesChanged -= Strokes_StrokesChanged;
            this.Closed -= MaskWindow_Closed;
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            // Drops the background so the window no longer references it after closing.
            backgroundGrid.Background = null;
        }

        /// <summary>
        /// Turns every ink change into a history record. While isRevertOpt is set, changes made by
        /// replaying history are ignored so they are not recorded a second time.
        /// </summary>
        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            if (isRevertOpt)
            {
                return;
            }
            var guid = string.Empty;
            // One event can carry both added and removed strokes; each side gets its own record,
            // with the added record written first.
            if (e.Added != null && e.Added.Count > 0)
            {
                guid = Guid.NewGuid().ToString("N");
                // Order is -1 because strokes carry no numbered position; the same value passed to
                // ResetOrder makes it do nothing.
                UserPaintObjects.Add(new InkCanvasChildItem()
                {
                    ID = guid,
                    IsVisivile = true,
                    GroupId = mainCanvas.GroupId,
                    UserHistoryOperate = UserHistoryOperateEnum.FreeDrawAdded,
                    UserOperate = UserDrawOpreateType.DrawFreeline,
                    IsStroke = true,
                    IsRemoved = false,
                    Strokes = e.Added,
                    IsAddStroke = true,
                    Order = -1
                });
                HistoryList.Add(guid);
            }
            // The removed strokes are kept in a hidden record marked IsRemoved, so the history
            // still holds them after they leave the canvas.
            if (e.Removed != null && e.Removed.Count > 0)
            {
                guid = Guid.NewGuid().ToString("N");
                UserPaintObjects.Add(new InkCanvasChildItem()
                {
                    ID = guid,
                    IsVisivile = false,
                    GroupId = mainCanvas.GroupId,
                    UserHistoryOperate = UserHistoryOperateEnum.FreeDrawDelete,
                    UserOperate = UserDrawOpreateType.DrawFreeline,
                    IsStroke = true,
                    IsRemoved = true,
                    Strokes = e.Removed,
                    IsAddStroke = false,
                    Order = -1
                });
                HistoryList.Add(guid);
            }
        }

        /// <summary>
        /// Show mode takes priority: (true, true) gives IsTempModel false and IsShowMode true,
        /// while (true, false) gives IsTempModel true and IsShowMode false.
        /// </summary>
        public MaskWindowNew(bool isTempModel, bool isShowModel)
            : this()
        {
            maskViewModel.IsTempModel = isShowModel ? false : isTempModel;
            maskViewModel.IsShowMode = isShowModel;
        }

        /// <summary>
        /// 用户点击结束
        /// </summary>
        private void MainCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Converted to screen coordinates so every child can map the click into its own space
            // with PointFromScreen before hit testing.
            var currPoint = PointToScreen(e.GetPosition(this));

            // While something is selected, a canvas click clears the selection, except when it
            // lands on a Border whose item is already IsUserSelected; in that case the selection
            // is kept and nothing else runs.
            if (isSelected && e.Source is InkCanvas)
            {
                if (e.OriginalSource is Border)
                {
                    FrameworkElement border = e.OriginalSource as FrameworkElement;
                    if (null != border && null != border.DataContext)
                    {
                        InkCanvasChildItem model = border.DataContext as InkCanvasChildItem;
                        if (null != model)
                        {
                            if (model.IsUserSelected)
                            {
                                return;
                            }
                        }
                    }
                }
                isSelected = false;
                foreach (var v in UserPaintObjects.Where(v => v.IsSelected || v.IsUserSelected))
                {
                    v.IsSelected = false;
                    v.IsUserSelected = false;
                }
                // If polygon points are open for editing the tool drops to Default; otherwise the
                // tool saved in tempDrawOperateType comes back, along with the saved editing mode.
                UserOperate = mainCanvas.DataModels.Count > 0 ? UserDrawOpreateType.Default : tempDrawOperateType;
                mainCanvas.EditingMode = userEditingMode;
                mainCanvas.Cursor = Cursors.Arrow;
                return;
            }

            // Eraser: the first visible item whose visual is hit at the click point is removed,
            // and the return ensures at most one item is erased per click.
            if (UserOperate == UserDrawOpreateType.Rubber)
            {
                //根据当前点去查看是否有点击到InkCanvasChildItem类型的
                foreach (var userPaintObject in UserPaintObjects.Where(vm => vm.IsVisible))
                {
                    Point point = userPaintObject.PointFromScreen(currPoint);
                    FrameworkElement eraseAction = userPaintObject.InputHitTest(point) as FrameworkElement;
                    if (eraseAction != null)
                    {
                        if (userPaintObject == null) return;
                        userPaintObject.IsUserSelected = false;
                        // The item is hidden and flagged rather than taken out of
                        // UserPaintObjects, so the history keeps it; IsRemoved is set before
                        // ResetOrder so the item skips its own renumbering.
                        userPaintObject.IsRemoved = true;
                        userPaintObject.Visibility = Visibility.Collapsed;
                        var order = -1;
                        // Only numbered items (IsShowRect) pass their order on; the others pass
                        // -1, which leaves every number unchanged.
                        if (userPaintObject.IsShowRect)
                        {
                            order = userPaintObject.Order;
                        }
                        userPaintObject.AddHistory(true);
                        ResetOrder(order);
                        HistoryList.Add(userPaintObject.ID);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Renumbers live numbered items (IsShowRect and not IsRemoved) and does nothing for order
        /// zero or below. When removing, items at or above the given order move down one. For
        /// example, orders 1,2,3,4 with 2 erased become 1, then 3→2 and 4→3. When isRemove is
        /// false, every live numbered item moves up one whatever its order.
        /// </summary>
        private void ResetOrder(int order, bool isRemove = true)
        {
            if (order > 0)
            {
                var count = 0;
                foreach (var item in UserPaintObjects)
                {
                    if (item.IsShowRect && !item.IsRemoved)
                    {
                        if (isRemove)
                        {
                            if (item.Order < order)
                            {
                                count++;
                                continue;
                            }
                            item.Order = item.Order - 1;
                            count++;
                        }
                        else
                        {
                            item.Order = item.Order + 1;
                            count++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据用户已经有的操作重置
        /// </summary>
        /// <param name="userDrawOpreate"></param>
        private void ReSetSelectOperate(UserDrawOpreateType userDrawOpreate, Brush brush = null)
        {
            switch (userDrawOpreate)
            {
                case UserDrawOpreateType.Prego:
                    {
                        maskViewModel.IsOperateChecked = true;
                        // Which of the first two region toggles is checked follows isClearBg:
                        // IsMoHuChecked when it is false, IsMoHu2Checked when it is true.
                        maskViewModel.IsMoHuChecked = !isClearBg;
                        maskViewModel.IsMoHu2Checked = isClearBg;
                        maskViewModel.IsMoHu3Checked = false;
                        // The chained assignment gives StrokeBrush and the per-tool colour the
                        // same brush instance.
                        maskViewModel.StrokeBrush = maskViewModel.SelectedColor = brush == null ? new SolidColorBrush(Colors.White) : brush;
                        break;
                    }
                case UserDrawOpreateType.Text:
                    {
                        maskViewModel.IsTextChecked = true;
                        maskViewModel.StrokeBrush = maskViewModel.SelectedFontColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                        break;
                    }
                case UserDrawOpreateType.DrawFreeline:
                    {
                        maskViewModel.IsDrawChecked = true;
                        maskViewModel.IsDrawFreelineChecked = true;
                        maskViewModel.StrokeBrush = maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                        break;
                    }
                case UserDrawOpreateType.DrawEllipse:
                    {
                        maskViewModel.IsDrawEllpChecked = true;
                        maskViewModel.IsDrawChecked = true;
                        maskViewModel.StrokeBrush = maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                        break;
                    }
                case UserDrawOpreateType.DrawLine:
                    {
                        maskViewModel.IsDrawLineChecked = true;
                        maskViewModel.IsDrawChecked = true;
                        maskViewModel.StrokeBrush = maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                        break;
                    }
                case UserDrawOpreateType.DrawRectangle:
                    {
                        maskViewModel.IsDrawRectChecked = true;
                        maskViewModel.IsDrawChecked = true;
                        maskViewModel.StrokeBrush = maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                        break;
                    }
                case UserDrawOpreateType.DrawArrow:
                    {
                        maskViewModel.IsDrawArrowChecked = true;
                        maskViewModel.IsDrawChecked = true;
                        maskViewModel.StrokeBrush = maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                        break;
                    }
                case UserDrawOpreateType.DrawSpotline:
                    {
                        maskViewModel.IsDrawSpotLineChecked = true;
                        maskViewModel.IsDrawChecked = true;
                        maskViewModel.StrokeBrush = maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                        break;
                    }
                // The eraser sets only its toggle and keeps whatever brush is current.
                case UserDrawOpreateType.Rubber:
                    {
                        maskViewModel.IsRubberChecked = true;
                        break;
                    }
                // Polygons check the third region toggle and clear the other two, regardless of
                // isClearBg.
                case UserDrawOpreateType.Ploygon:
                {
                        maskViewModel.IsOperateChecked = true;
                        maskViewModel.IsMoHuChecked = false;
                        maskViewModel.IsMoHu2Checked = false;
                        maskViewModel.IsMoHu3Checked = true;
                        maskViewModel.StrokeBrush = maskViewModel.SelectedColor = brush == null ? new SolidColorBrush(Colors.White) : brush;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 窗体加载事件触发
        /// </summary>
        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The toolbar stays visible only when in show mode and not in temp mode.
            if (!maskViewModel.IsShowMode || maskViewModel.IsTempModel)
            {
                toolBar.Visibility = Visibility.Hidden;
            }

            // ActualWidth and ActualHeight are known only after layout, which is why the full
            // cover is built here; its height is extended by 100 pixels. Until a selection is cut,
            // mainPath covers the whole window.
            oriRectGeometry = new RectangleGeometry();
            oriRectGeometry.Rect = new Rect(new Point(0, 0), new Point(ActualWidth, ActualHeight + 100));
            mainPath.Data = oriRectGeometry;

            mainCanvas.ForceCursor = true;
            // Syncs the slider with the view model's line width before the drawing attributes are
            // applied.
            slider_LineWidth.Value = maskViewModel.LineWidth;
            SetDrawingAttributes();
        }

        /// <summary>
        /// 用户点击左键的事件
        /// </summary>
        private void UserClickLeftButton(object sender, MouseEventArgs e)
        {
            if (e.Source != null)
            {
                var origin = e.Source.GetType().Name;
            }
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                drawRectEndPoint = e.GetPosition(mainCanvas);
                // A position of exactly (7, 7) is ignored, and the previous rectangle stays on
                // screen.
                if (drawRectEndPoint.X == 7 && drawRectEndPoint.Y == 7)
                {
                    return;
                }
                // A Rect built from two points is normalised, so dragging up or left from the
                // start point also gives a valid rectangle. Excluding it from the full cover
                // leaves the selected area uncovered.
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                // The toolbar follows the current drag end point.
                RefreshTooBarPosion(drawRectEndPoint);
            }
        }

        /// <summary>
        /// Returns true when the click was consumed by polygon editing. A double-click either
        /// finishes a polygon being drawn or opens a finished polygon for point editing. Every
        /// double-click is marked handled and returns true, except one on an item that is not a
        /// polygon.
        /// </summary>
        private bool ProcessPloygon(MouseButtonEventArgs e)
        {
            #region 双击事件
            if (e.ClickCount >= 2)
            {
                if (mainCanvas.IsDrawNewPoint && mainCanvas.DataModels.Count > 0)
                {
                    mainCanvas.IsDrawNewPoint = false;
                    ReStorePath();
                }
                else if (e.Source is InkCanvasChildItem)
                {
                    InkCanvasChildItem model = e.Source as InkCanvasChildItem;
                    if (null == model || (model.UserOperate != UserDrawOpreateType.Ploygon && model.OriUserOperate != UserDrawOpreateType.Ploygon))
                    {
                        return false;
                    }
                    model.IsSelected = false;
                    model.IsUserSelected = false;

                    // Commits any polygon already open for editing before opening this one, so
                    // only one polygon is edited at a time.
                    if (mainCanvas.DataModels != null && mainCanvas.DataModels.Count > 0)
                    {
                        ReStorePath();
                    }
                    ShowAsPointControl(model);

                }
                e.Handled = true;
                return true;
            }
            #endregion

            // A single click while an existing polygon is open keeps editing if it hits one of
            // that polygon's point controls. Any other click commits the polygon. Only the first
            // model in DataModels is tested.
            if (mainCanvas.DataModels.Count > 0 && !mainCanvas.IsDrawNewPoint)
            {
                Point currPoint = PointToScreen(e.GetPosition(this));
                bool isInner = false;
                foreach (var dragPoint in mainCanvas.DataModels[0].PointControls)
                {
                    Point point = dragPoint.PointFromScreen(currPoint);
                    FrameworkElement eraseAction = dragPoint.InputHitTest(point) as FrameworkElement;
                    if (eraseAction != null)
                    {
                        isInner = true;
                        break;
                    }
                }
                if (isInner)
                {
                    return true;
                }


                ReStorePath();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces a finished polygon with draggable 10×10 point controls. Each point parsed from
        /// PathGeometryData is relative to the item, so the item's canvas Left and Top are added.
        /// The control is then shifted by 5 so it sits centred on the point. For example, point
        /// (20, 30) on an item at (100, 50) gives ControlPoint (120, 80) and places the control at
        /// (115, 75).
        /// </summary>
        private void ShowAsPointControl(InkCanvasChildItem model)
        {

            lock (PolygonLocker)
            {
                if (model == null)
                    return;
                if (null == model || (model.UserOperate != UserDrawOpreateType.Ploygon && model.OriUserOperate != UserDrawOpreateType.Ploygon))
                {
                    return;
                }

                List<Point> dataList = mainCanvas.GetPointsFromString(model.PathGeometryData);
                DataModel tempModel = new DataModel
                {
                    ID = model.ID,
                    Name = model.Name,
                };
                // The finished item is collapsed while its points are edited; ReStorePath later
                // rebuilds it from the points through AddIrregularPolygon.
                model.Visibility = Visibility.Collapsed;
                // With ink editing off, clicks reach the point controls instead of starting
                // strokes.
                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                mainCanvas.CurrentId = model.ID;
                double left = (double)model.GetValue(InkCanvas.LeftProperty);
                double top = (double)model.GetValue(InkCanvas.TopProperty);

                foreach (Point point in dataList)
                {
                    DragPointControl dragPointControl = new DragPointControl();
                    // Page data is copied only from a PagePoint entry whose coordinates exactly
                    // equal the parsed point; points with no match keep the control's defaults.
                    var itemModel = model.PagePoint.Where(a => a.PointX == point.X && a.PointY == point.Y).FirstOrDefault();
                    if (null != itemModel)
                    {
                        dragPointControl.IsPagePointHasValue = itemModel.IsPagePointHasValue;
                        dragPointControl.PagePointX = itemModel.PagePointX;
                        dragPointControl.PagePointY = itemModel.PagePointY;
                        dragPointControl.CurrentPageIndex = itemModel.CurrentPageIndex;
                    }
                    //点控件的拖动事件
                    DragControlDragBehavior dragControlDragBehavior = new DragControlDragBehavior();
                    // The behaviour attached here is what lets each point be dragged.
                    Interaction.GetBehaviors(dragPointControl).Add(dragControlDragBehavior);
                    dragPointControl.Height = 10;
                    dragPointControl.Width = 10;
                    dragPointControl.ControlPoint = new Point(point.X + left, point.Y + top);
                    dragPointControl.SetValue(InkCanvas.LeftProperty, dragPointControl.ControlPoint.X - 5);
                    dragPointControl.SetValue(InkCanvas.TopProperty, dragPointControl.ControlPoint.Y - 5);
                    dragPointControl.ID = model.ID;
                    mainCanvas.Children.Add(dragPointControl);
                    tempModel.PointControls.Add(dragPointControl);
                }
                mainCanvas.DataModels.Add(tempModel);
                mainCanvas.InvalidateVisual();
                UserOperate = UserDrawOpreateType.Default;
            }
        }

        /// <summary>
        /// Commits every model in DataModels back into polygon items, then clears all point-editing
        /// state. It holds the same lock as ShowAsPointControl so opening and committing cannot
        /// interleave. When nothing is open it returns at once and leaves UserOperate unchanged.
        /// </summary>
        private void ReStorePath()
        {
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
                mainCanvas.DataModels.Clear();
                mainCanvas.CurrentId = "";
                dataModel = null;

                mainCanvas.InvalidateVisual();
                UserOperate = UserDrawOpreateType.Default;
                mainCanvas.IsDrawNewPoint = false;
            }
        }
    }
}

/*
 * Lets the user draw annotations (rectangles, ellipses, arrows, text boxes, lines, dashed lines,
 * mask rectangles and polygons) on the InkCanvas `mainCanvas` inside a selected screen region, and
 * tracks each one as an `InkCanvasChildItem` in `UserPaintObjects` and `HistoryList`. A
 * left-button press on the canvas creates an item with a 1×1 shape and adds it to the canvas and
 * both lists. The window's mouse-up handler then either discards that item if it stayed tiny, or
 * attaches its event handlers and text binding; the same handler also finishes the region
 * selection and the toolbar layout. Polygons are built separately from a `DataModel`'s control
 * points: the points are turned into a path relative to their bounding box, and their per-point
 * page data is kept in `PagePoint`, which is rebuilt after each drag through `UpdatePosition` and
 * `UpdatePolygonData`. The handlers share window state such as `visualObjectModel`, `isClearBg`,
 * `isSelected`, `scale` and the region flags.
 */
using SELMELIO.Controls.Adorners;
using SELMELIO.DataAnalytics;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using ZenlaNix.SpotLight.UserControls;
using ZenlaNix.SpotLight.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : Window, IDisposable
    {
        /// <summary>
        /// 绘制不规则图形
        /// </summary>
        private void AddIrregularPolygon(DataModel dataModel)
        {
            // A null data model leaves the canvas and all lists unchanged.
            if (dataModel == null)
            {
                return;
            }
            // Reuses the newest live item with the same ID that shows an order rectangle, so
            // redrawing the same polygon updates its existing Path rather than adding a second
            // item.
            var model = UserPaintObjects.Where(m => m.ID == dataModel.ID && !m.IsRemoved && m.IsShowRect).LastOrDefault();
            Path path = null;
            if (model == null)
            {
                // The new item's Order is the number of live items that show an order rectangle,
                // plus one when the background is not cleared; for example, 3 such items with
                // isClearBg false give Order 4.
                var count = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved).Count();
                if (!isClearBg)
                {
                    count = count + 1;
                }
                model = new InkCanvasChildItem();
                model.RenderTransform = new RotateTransform();
                model.IsEditable = true;
                path = new Path();
                path.Name = dataModel.Name;
                model.ID = dataModel.ID;
                // The item is stored in UserPaintObjects and HistoryList under its ID before
                // handlers are attached, so lookups by ID from those handlers can find it.
                UserPaintObjects.Add(model);
                HistoryList.Add(model.ID);
                model.Order = count;
                model.UserOperate = UserDrawOpreateType.Polygon;
                model.UserHistoryOperate = UserHistoryOperateEnum.Add;
                model.Brush = maskViewModel.SelectedColor;
                model.LineWidth = maskViewModel.LineWidth;
                model.Content = path;
                // Handlers are attached only when the item is first created; the reuse branch
                // skips this so the same events are not subscribed twice.
                AddItemHandler(model);
            }
            else
            {
                // A reused item is made visible again and its existing Path is updated in place.
                model.Visibility = Visibility.Visible;
                path = model.Content as Path;
            }
            // The polygon gets no resize control and its Path takes no hit tests, so mouse events
            // go to the wrapping item instead.
            model.IsShowResizeControl = false;
            path.IsHitTestVisible = false;
            #region 路径算法
            double maxX = 0;
            // Bounding box of the control points; Min and Max throw on an empty PointControls, so
            // at least one point is required. For example, points (10,20), (50,5) and (30,40) give
            // Start (10,5), End (50,40) and a size of 40 by 35.
            double minX = dataModel.PointControls.Min(p => p.ControlPoint.X);
            double minY = dataModel.PointControls.Min(p => p.ControlPoint.Y);
            double maxY = dataModel.PointControls.Max(p => p.ControlPoint.Y);
            maxX = dataModel.PointControls.Max(p => p.ControlPoint.X);
            model.Start = new Point(minX, minY);
            model.End = new Point(maxX, maxY);
            // Temporary mode draws fully opaque; otherwise 0.7 leaves what is underneath partly
            // visible.
            path.Opacity = maskViewModel.IsTempModel ? 1 : 0.7;
            path.Fill = model.Brush;
            path.StrokeThickness = model.LineWidth;
            path.Stroke = model.Brush;
            path.Width = Math.Abs(maxX - minX);
            path.Height = Math.Abs(maxY - minY);
            model.Width = Math.Abs(maxX - minX);
            model.Height = Math.Abs(maxY - minY);
            // Added only when absent, because a reused item may already be a child, and WPF
            // rejects adding the same element twice.
            if (!mainCanvas.Children.Contains(model))
            {
                mainCanvas.Children.Add(model);
            }
            // The item is placed at the bounding box's top-left corner, which is why the points
            // below are stored relative to that corner.
            model.SetValue(InkCanvas.TopProperty, model.Start.Y);
            model.SetValue(InkCanvas.LeftProperty, model.Start.X);
            var points = new List<Point>();
            model.PagePoint = new List<PolygonPointModel>();
            Point newPoint = new Point();
            // Each control point is shifted into item-local coordinates, e.g. (50,5) with minimum
            // (10,5) becomes (40,0). Its control element is removed from the canvas, and its page
            // data is copied into a PolygonPointModel in the same order as the points.
            foreach (var item in dataModel.PointControls)
            {
                newPoint = new Point(item.ControlPoint.X - minX, item.ControlPoint.Y - minY);
                points.Add(newPoint);
                mainCanvas.Children.Remove(item);
                var poModel = new PolygonPointModel();
                poModel.CurrentPageIndex = item.CurrentPageIndex;
                poModel.IsPagePointHasValue = item.IsPagePointHasValue;
                poModel.PagePointX = item.PagePointX;
                poModel.PagePointY = item.PagePointY;
                poModel.PointX = newPoint.X;
                poModel.PointY = newPoint.Y;
                model.PagePoint.Add(poModel);
            }
            mainCanvas.InvalidateVisual();

            // The geometry is built from the local points and also saved as a string in
            // PathGeometryData; UpdatePolygonData parses that string back into points. The cast
            // assumes GetPathFromPoints returns a PathGeometry.
            var data = mainCanvas.GetPathFromPoints(points);
            path.Data = data;
            model.PathGeometryData = mainCanvas.GetPathString((PathGeometry)path.Data);
            #endregion
            // Only the item-level flag is cleared; each PolygonPointModel keeps its own
            // IsPagePointHasValue copied from the control points.
            model.IsPagePointHasValue = false;
        }
        /// <summary>
        /// 添加操作
        /// </summary>
        private void AddItemHandler(InkCanvasChildItem model)
        {
            // Called once per item, from AddIrregularPolygon on creation and from mouse-up for
            // kept shapes; a second call would subscribe every handler again.
            if (model == null)
            {
                return;
            }
            model.MouseEnter += new MouseEventHandler(RectangleBlock_MouseEnter);
            model.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
            model.MouseLeave += VisualObject_MouseLeave;
            // These item events pass an ID, and RestoreTargetVisual, AddHistory and UpdatePosition
            // each look the item up again by that ID in UserPaintObjects.
            model.RestoreTargetVisualOrderHandler += RestoreTargetVisual;
            model.WhenAddHistoryHandler += AddHistory;
            model.WhenDragCompletedHandler += UpdatePosition;
        }

        /// <summary>
        /// 拖拽完成后刷新位置
        /// </summary>
        private void UpdatePosition(string id)
        {
            // Only the newest non-removed item with that ID is refreshed; an unknown ID is
            // ignored.
            var model = UserPaintObjects.Where(m => m.ID == id && !m.IsRemoved).LastOrDefault();
            if (model == null)
            {
                return;
            }
            UpdatePolygonData(model);
        }
        /// <summary>
        ///  //还原所以物体排序
        /// </summary>
        private void RestoreTargetVisual(string id, int sort, bool isSelf)
        {
            // With isSelf true, each live item that shows an order rectangle and has an order at
            // or above sort moves up by one, except the item with this id at exactly sort, which
            // keeps it; items below sort are untouched. Example: orders 1, 2, 2 where the third
            // has the id and sort is 2 become 1, 3, 2.
            if (isSelf)
            {
                var count = 0;
                foreach (var item in UserPaintObjects)
                {
                    if (!item.IsShowRect || item.IsRemoved)
                    {
                        continue;
                    }
                    if (item.Order < sort)
                    {
                        count = count + 1;
                        continue;
                    }
                    if (item.Order == sort && id == item.ID)
                    {
                        item.Order = sort;
                        count = count + 1;
                        continue;
                    }
                    if (item.Order == sort && id != item.ID)
                    {
                        item.Order = sort + 1;
                        count = count + 1;
                        continue;
                    }
                    item.Order = item.Order + 1;
                    count = count + 1;
                }
                return;
            }
            // Otherwise only the newest item with that id, removed or not, has its Order set to
            // sort; no other item changes.
            var target = UserPaintObjects.Where(v => v.ID == id).LastOrDefault();
            if (target == null)
            {
                return;
            }
            target.Order = sort;
        }
        private void AddHistory(string id)
        {
            // Duplicates are allowed, so one ID can appear in HistoryList several times.
            HistoryList.Add(id);
        }
        private void UpdatePolygonData(InkCanvasChildItem model)
        {
            if (model == null)
            {
                return;            
            }
            var x = (double)model.GetValue(InkCanvas.LeftProperty);
            var y = (double)model.GetValue(InkCanvas.TopProperty);
            // Only items drawn as polygons, or whose OriUserOperate is Polygon, are processed.
            if (!(model.UserOperate == UserDrawOpreateType.Polygon || model.OriUserOperate == UserDrawOpreateType.Polygon))
            {
                return;
            }
            // The points come from the stored path string, which holds item-local coordinates, so
            // moving the item alone does not change them.
            var points = mainCanvas.GetPointsFromString(model.PathGeometryData);
            var pointList = new List<PolygonPointModel>();
            foreach (var point in points)
            {
                var newPoint = new PolygonPointModel();
                newPoint.PointX = point.X;
                newPoint.PointY = point.Y;
                // Page data carries over only when a stored point has exactly the same coordinates
                // at the same index; any other point keeps only PointX and PointY. With repeated
                // coordinates, both lookups return the first occurrence, so each copy takes the
                // first point's page data.
                var oldPoint = model.PagePoint.Where(a => a.PointX == point.X && a.PointY == point.Y).FirstOrDefault();
                if (oldPoint != null)
                {
                    var lastIndex = model.PagePoint.IndexOf(oldPoint);
                    var index = points.IndexOf(point);
                    if (lastIndex == index)
                    {
                        newPoint.IsPagePointHasValue = oldPoint.IsPagePointHasValue;
                        newPoint.PagePointX = oldPoint.PagePointX;
                        newPoint.PagePointY = oldPoint.PagePointY;
                        newPoint.CurrentPageIndex = oldPoint.CurrentPageIndex;
                    }
                }
                pointList.Add(newPoint);
                
            }
            model.PagePoint = pointList;//是相对于InkCanvas左上角的坐标
        }


        #region 拉框绘制
        private void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // When ProcessPloygon returns true, the click is consumed and no shape is started.
            if (ProcessPloygon(e))
            {
                return; //绘制不规则形状
            }
            //多选中,禁止直接点击图片外部任意地方直接开始编辑
            if (isSelected)
            {
                return;
            }
            // Set before the show-mode and bounds checks, so it stays true even when no shape is
            // created; mouse-up resets it.
            isClickInInkCanvas = true;
            try
            {
                isClickInInkCanvas = true;
                if (maskViewModel.IsShowMode)
                {
                    return;
                }
                var start = e.GetPosition(mainCanvas);
                if (fillRectDataRoot != null)
                {
                    // Ratio of the real image width to the region width, e.g. 1920 / 960 = 2; the
                    // text font size is divided by it below, so 24 becomes 12. With no
                    // fillRectDataRoot, scale keeps its earlier value.
                    scale = fillRectDataRoot.ImageRealWidth / drawRect.Rect.Width;
                }
                // mainCanvas is sized to the region on mouse-up, so a click on or beyond the
                // region's edges starts nothing.
                if (start.X <= 0 || start.X >= drawRect.Rect.Width || start.Y <= 0 || start.Y >= drawRect.Rect.Height)
                {
                    return;
                }
                // The shape starts at 1×1 with its end one unit past the start; if it is still
                // smaller than 4 in area at mouse-up, it is discarded.
                var end = new Point(start.X + 1, start.Y + 1);
                //清除前面一个历史记录
                visualObjectModel = null;
                bool isEditMode = false;
                visualObjectModel = new InkCanvasChildItem();
                visualObjectModel.RenderTransform = new RotateTransform();
                visualObjectModel.IsEditable = true;
                // Order -1 means the item has no ordered badge; only the mask case below may
                // assign a positive order.
                visualObjectModel.Order = -1;
                visualObjectModel.UserOperate = UserOperate;
                visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.Add;
                visualObjectModel.Start = start;
                visualObjectModel.End = new Point(end.X, end.Y);
                visualObjectModel.TextSize = maskViewModel.LineWidth;
                visualObjectModel.LineWidth = maskViewModel.LineWidth;
                visualObjectModel.TextFamily = maskViewModel.TextFamily;
                // A new GUID in "N" format gives a unique ID, and the same "visual_"-prefixed
                // string is used as the element's Name.
                var instanceId = System.Guid.NewGuid().ToString("N");
                visualObjectModel.ID ="visual_" + instanceId;
                
                FrameworkElement ele = null;
                switch (UserOperate)
                {
                    case UserDrawOpreateType.Rectangle:
                        visualObjectModel.IsUseFillBrush = false;
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        var rectBlock = new Rectangle()
                        {
                            Name = "visual_" + instanceId,
                            Width = 1,
                            Height = 1,                            
                            Opacity = 1,                            
                        };
                        visualObjectModel.LineWidth = maskViewModel.LineWidth;
                        // The fill comes from a window resource through an "as" cast, so a missing
                        // resource or one that is not a SolidColorBrush leaves the fill null.
                        rectBlock.Fill = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                        rectBlock.Stroke = maskViewModel.SelectPenColor;
                        rectBlock.StrokeThickness = maskViewModel.LineWidth;
                        ele = rectBlock;
                        break;
                    case UserDrawOpreateType.Ellipse:
                        visualObjectModel.IsUseFillBrush = false;
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        ele = new Ellipse()
                        {
                            Name = "visual_" + instanceId,
                            Width = 1,
                            Height = 1,
                            Opacity = 1,
                            Fill = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush,
                            Stroke = maskViewModel.SelectPenColor,                            
                            StrokeThickness = maskViewModel.LineWidth,
                        };
                        break;
                    case UserDrawOpreateType.Arrow:
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        ele = new Path()
                        {
                            ClipToBounds = true,
                            Fill = maskViewModel.SelectPenColor,
                            Stroke = maskViewModel.StrokeBrush,
                            Data = DrawArrow(start, end, 0.2617993877991494, 20),
                            IsManipulationEnabled = true,
                            Name = "visual_" + instanceId,                            
                        };
                        break;
                    case UserDrawOpreateType.Text:
                        visualObjectModel.Brush = maskViewModel.SelectedFontColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectedFontColor;
                        // The box's maximum size is the space from the click to the region's
                        // bottom-right corner; a click at (300,200) in a 960×540 region allows 660
                        // by 340.
                        ele = new TextBox
                        {
                            Name = "visual_" + instanceId,
                            MaxWidth = drawRect.Rect.Width - start.X,
                            MaxHeight = drawRect.Rect.Height - start.Y,
                            MinWidth = 100,
                            MinHeight = 20,                                       
                            FontFamily = maskViewModel.TextFamily,
                            TextWrapping = TextWrapping.Wrap,
                            FontSize = maskViewModel.FontSize / scale,
                            Foreground = maskViewModel.SelectedFontColor,
                            Background = new SolidColorBrush(Colors.Transparent),
                            BorderBrush = new SolidColorBrush(Colors.SkyBlue),
                            BorderThickness = new Thickness(1),
                            AcceptsReturn = true
                        };
                        isEditMode = true;
                        break;
                    case UserDrawOpreateType.Line:
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        ele = new Path()
                        {
                            Fill = maskViewModel.SelectPenColor,
                            Stroke = maskViewModel.StrokeBrush,
                            StrokeThickness = maskViewModel.LineWidth,
                            IsManipulationEnabled = true,
                            Name = "visual_" + instanceId,
                            Data = DrawLine(start, end, false)
                        };
                        break;
                    case UserDrawOpreateType.Dashes:
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        ele = new Path()
                        {
                            Fill = maskViewModel.SelectPenColor,
                            Stroke = maskViewModel.StrokeBrush,
                            StrokeThickness = maskViewModel.LineWidth,                
                            StrokeDashArray = new DoubleCollection() { 2, 3 },
                            StrokeDashCap = System.Windows.Media.PenLineCap.Triangle,
                            StrokeEndLineCap = System.Windows.Media.PenLineCap.Square,
                            StrokeStartLineCap = System.Windows.Media.PenLineCap.Round,
                            IsManipulationEnabled = true,
                            Name = "visual_" + instanceId,
                            Data = DrawLine(start, end, true)
                        };
                        break;

                    case UserDrawOpreateType.MoZhao:
                        visualObjectModel.Brush = maskViewModel.SelectedColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectedColor;
                        // Mask ordering follows the polygon rule: live ordered items plus one with
                        // a visible badge when the background is not cleared, otherwise Order -1.
                        // Opacity is 1 in temporary mode, 0.95 with a cleared background and 0.7
                        // otherwise.
                        var mdCount = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved).Count();
                        if (!isClearBg)
                        {
                            mdCount = mdCount + 1;
                            visualObjectModel.OrderVisibility = Visibility.Visible;
                        }
                        visualObjectModel.Order = isClearBg ? -1 : mdCount;
                        ele = new System.Windows.Shapes.Rectangle()
                        {
                            Name = "visual_" + instanceId,
                            Width = 1,
                            Height = 1,                            
                            Opacity = maskViewModel.IsTempModel ? 1 : (isClearBg ? 0.95 : 0.7),
                            Fill = maskViewModel.SelectedColor,
                            StrokeThickness = maskViewModel.LineWidth,
                            Stroke = maskViewModel.StrokeBrush
                        };
                        break;
                }
                if (ele != null)
                {
                    // Shapes ignore hit tests so mouse input reaches the wrapping item; only a
                    // TextBox stays hit-testable, so it can be typed in and gets its edit menu.
                    ele.IsHitTestVisible = false;
                    visualObjectModel.Content = ele;
                    if (ele is TextBox)
                    {
                        ele.IsHitTestVisible = true;
                        (ele as TextBox).TextChanged += TextBox_TextChanged;
                        (ele as TextBox).MouseDoubleClick += TextBox_MouseDoubleClick;
                        (ele as TextBox).LostFocus += TextBox_LostFocus;
                        AddEditMenu(visualObjectModel);
                    }
                    mainCanvas.Children.Add(visualObjectModel);
                    // Placed at the smaller of start and end on each axis; since end is start plus
                    // one here, this is the click point.
                    visualObjectModel.SetValue(InkCanvas.TopProperty, start.Y > end.Y ? end.Y : start.Y);
                    visualObjectModel.SetValue(InkCanvas.LeftProperty, start.X > end.X ? end.X : start.X);
                    // Added last to UserPaintObjects; mouse-up relies on it being the last entry
                    // to finalize or discard it.
                    UserPaintObjects.Add(visualObjectModel);
                    HistoryList.Add(visualObjectModel.ID);
                }
            }
            catch
            {

            }
        }

        /// <summary>  
        /// 设置 绑定
        /// </summary>  
        private void AddTextBinding(InkCanvasChildItem visualObjectModel)
        {
            // Binds the TextBox's Width and Height to the item's, so resizing the item resizes the
            // box; nothing is bound in show mode or for non-TextBox content.
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            if (visualObjectModel == null || visualObjectModel.Content == null || (!(visualObjectModel.Content is TextBox)))
            {
                return;
            }
            Binding widthBinding = new Binding();
            widthBinding.Source = visualObjectModel;
            widthBinding.Path = new PropertyPath("Width");
            
            Binding heightBinding = new Binding();
            heightBinding.Source = visualObjectModel;
            heightBinding.Path = new PropertyPath("Height");            

            var box = visualObjectModel.Content as TextBox;
            box.SetBinding(TextBox.WidthProperty, widthBinding);
            box.SetBinding(TextBox.HeightProperty, heightBinding);
        }        
        #endregion
              

        private void VisualObject_MouseLeave(object sender, MouseEventArgs e)
        {
            // While the button is held or polygon drawing is active, the cursor is left as it is.
            if (e.LeftButton == MouseButtonState.Pressed || UserOperate == UserDrawOpreateType.Polygon)
                return;            
            mainCanvas.Cursor = Cursors.Arrow;
        }
        private void RectangleBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed || UserOperate == UserDrawOpreateType.Polygon)
                return;            
            // ForceCursor makes the canvas cursor override its children's cursors, so SizeAll
            // shows over the whole item.
            mainCanvas.ForceCursor = true;
            mainCanvas.Cursor = Cursors.SizeAll;
        }

        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            // Forwards to the shared selection handler, which applies its own polygon-mode check.
            VisualObject_MouseLeftButtonDown(sender, e);
        }
        private void VisualObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selection is disabled in show mode and while drawing a polygon.
            if (maskViewModel.IsShowMode || UserOperate == UserDrawOpreateType.Polygon)
            {
                return;
            }
            ReStorePath();
            if (sender is InkCanvasChildItem)
            {
                var model = sender as InkCanvasChildItem;
                if (model == null)
                {
                    return;
                }
                // Every item is deselected first, so only the clicked item ends up selected.
                var selectedItems = UserPaintObjects.Where(v => v.IsSelected || v.IsUserSelected);
                foreach (var item in selectedItems)
                {
                    item.IsSelected = false;
                    item.IsUserSelected = false;
                } 
                // isClearBg takes the clicked item's style: an item without an order rectangle
                // sets it, which affects the order and opacity of the next mask or polygon.
                isClearBg = !model.IsShowRect;
                model.IsSelected = true;                
                mainCanvas.ResizeEnabled = true;
                // Polygons cannot be resized, and tempDrawOperateType is reset to the default for
                // them; other items record their own operation.
                if (model.UserOperate == UserDrawOpreateType.Polygon)
                {
                    tempDrawOperateType = default(UserDrawOpreateType);
                    mainCanvas.ResizeEnabled = false;
                }
                else
                {
                    tempDrawOperateType = model.UserOperate;
                }
                // The toolbar state is switched to the clicked item's operation and brush before
                // ink editing is turned off.
                ReSetSelectOperate(model.UserOperate, model.Brush);
                userEditingMode = InkCanvasEditingMode.None;
                model.IsUserSelected = true;
                isSelected = true;
            }
        }
        private void ClearRectBorder(string name = "")
        {
            // Removes the border from selected items whose content is a Rectangle and deselects
            // them, except the one with the given name; pen, identify-select and unordered items
            // are skipped.
            foreach (InkCanvasChildItem item in UserPaintObjects)
            {
                if (item.UserOperate == UserDrawOpreateType.Pen || item.UserOperate == UserDrawOpreateType.IdentifySelect)
                {
                    continue;
                }
                if (!item.IsShowRect)
                {
                    continue;
                }
                if (!item.IsSelected)
                {
                    continue;
                }
                if (item.Content is System.Windows.Shapes.Rectangle)
                {
                    Rectangle rect = item.Content as System.Windows.Shapes.Rectangle;
                    if (rect == null)
                    {
                        continue;
                    }
                    if (rect.Name == name)
                    {
                        continue;
                    }
                    rect.StrokeThickness = 0;
                    item.IsSelected = false;
                    rect.Stroke = new SolidColorBrush(Colors.Transparent);
                }
            }
        }
        private void MaskWindow_PreviewMouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {
            // Reset first, even in show mode, to end the press that mouse-down started.
            isClickInInkCanvas = false;
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            #region 绘制物体

            if (visualObjectModel != null)
            {
                // Acts only when the newest item is the one this drag created. Shapes with area
                // under 4 (e.g. 1×1 from a click without dragging) are removed from the canvas and
                // UserPaintObjects, but their ID stays in HistoryList.
                var itemModel = UserPaintObjects.LastOrDefault();
                if (itemModel != null)
                {
                    if (itemModel.ID == visualObjectModel.ID)
                    {
                        if(itemModel.Width * itemModel.Height < 4)
                        {
                            mainCanvas.Children.Remove(itemModel);
                            UserPaintObjects.Remove(itemModel);
                        }
                        else
                        {
                            // Kept shapes get their handlers and text binding only now, so
                            // discarded ones never subscribe to events.
                            AddItemHandler(itemModel);
                            AddTextBinding(itemModel);
                        }
                    }
                }
                visualObjectModel = null;
            }
            #endregion
            #region 绘制矩形区域
            // The flags flip here, so region finalization runs once per region drag.
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                isDrawRectCompleted = true;
                isBeginSelectRect = false;

                // Corners are normalized so start is top-left whatever the drag direction; a drag
                // from (400,300) to (100,50) gives start (100,50) and end (400,300).
                Point start = new Point(Math.Min(drawRectStartPoint.X, drawRectEndPoint.X), Math.Min(drawRectEndPoint.Y, drawRectStartPoint.Y));
                Point end = new Point(Math.Max(drawRectStartPoint.X, drawRectEndPoint.X), Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y));

                drawRectStartPoint = start;
                drawRectEndPoint = end;

                // The corners pass to screen coordinates and back into mainCanvas coordinates
                // before the region is built.
                Point p1 = mainCanvas.PointToScreen(drawRectStartPoint);
                Point p2 = mainCanvas.PointToScreen(drawRectEndPoint);

                var width = Math.Abs(p1.X - p2.X);
                var height = Math.Abs(p1.Y - p2.Y);
                drawRectStartPoint = mainCanvas.PointFromScreen(p1);
                drawRectEndPoint = mainCanvas.PointFromScreen(p2);
                Vector v = drawRectEndPoint - drawRectStartPoint;
                // A region less than one unit wide or tall has its end pushed out by one on both
                // axes, so the Rect has nonzero size.
                if (v.X < 1 || v.Y < 1)
                {
                    drawRectEndPoint = new Point(drawRectEndPoint.X + 1, drawRectEndPoint.Y + 1);
                }
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                // mainPath becomes the full area minus the region, shading everything outside it.
                // The canvas is then moved and sized to exactly the region, so later click
                // positions are relative to it.
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);
                toolBar.Visibility = Visibility.Visible;
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                mainCanvas.Visibility = Visibility.Visible;
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, false);
               
                mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;
            }
            #endregion

            #region 绘制矩形区域后拖动改变大小

            // After the region's handles are dragged, the point controls are shown again, and the
            // toolbar and controls follow the new corners.
            if (isUserDragResize)
            {
                isUserDragResize = false;
                ShowOrHidePointControl(Visibility.Visible);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.Visibility = Visibility.Visible;
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
            }
            #endregion
        }
    }
}

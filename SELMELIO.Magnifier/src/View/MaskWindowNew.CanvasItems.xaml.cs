/*
 * Turns the irregular polygons still being drawn on the main canvas into canvas items, creates a
 * new shape or text item when the user clicks the canvas, and rescales existing items to canvas
 * coordinates. All of these methods share the UserPaintObjects list, the HistoryList of item IDs
 * and fields such as isClearBg, isSelected, scale and UserOperate. A click on an existing item
 * first commits any pending polygon through ReStorePath and then selects the item. That selection
 * sets isSelected, which stops MainCanvas_MouseLeftButtonDown from starting a new shape. Dragged
 * polygons get their per-point page data rebuilt from their stored path string through the
 * drag-completed handler.
 */
using ZenlaNix.SpotLight.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using SELMELIO.Windows.View;
using TextBox = System.Windows.Controls.TextBox;
using InkCanvasEditingMode = System.Windows.Controls.InkCanvasEditingMode;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    ///     Interaction logic for MaskWindow
    /// </summary>
    public partial class MaskWindowNew : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        #region ICardPlayer Members

        /// <summary>
        /// Commits every pending DataModel on the canvas as a polygon item, then resets the canvas
        /// drawing state. The work runs under PolygonLocker so it does not overlap other code that
        /// takes the same lock.
        /// </summary>
        private void ReStorePath()
        {
            lock (PolygonLocker)
            {
                // With nothing pending it returns at once, and UserOperate and the other drawing
                // state are left unchanged.
                if (mainCanvas.DataModels.Count <= 0)
                    return;
                // Each model is converted before DataModels.Clear runs, because clearing the
                // collection while the foreach still walks it would throw.
                foreach (var v in mainCanvas.DataModels)
                    AddIrregularPolygon(v);
                mainCanvas.DataModels.Clear();
                // These resets end the current polygon edit, so the next polygon click starts a
                // fresh shape instead of extending the committed one.
                mainCanvas.CurrentId = "";
                dataModel = null;
                mainCanvas.InvalidateVisual();
                UserOperate = UserDrawOpreateType.NoOpreate;
                mainCanvas.IsDrawNewPoint = false;
            }
        }

        /// <summary>
        /// Reuses the last visible, non-removed item with the same ID, or creates and registers a
        /// new one. It then fits the item and its Path to the bounding box of the control points.
        /// </summary>
        private void AddIrregularPolygon(DataModel dataModel)
        {
            if (dataModel == null)
                return;
            // Using LastOrDefault picks the most recently added item when several share this ID.
            var model = UserPaintObjects.Where(m => m.ID == dataModel.ID
                                                    && !m.IsRemoved
                                                    && m.IsShowRect
                ).LastOrDefault();
            Path path = null;
            if (model == null)
            {
                // The new item's order is the number of visible items, plus one unless the
                // background is cleared. For example, with two visible items and isClearBg false,
                // the order is 3.
                var v = UserPaintObjects
                    .Where(m => m.IsShowRect && !m.IsRemoved)
                    .Count();
                if (!isClearBg)
                    v += 1;
                model = new InkCanvasChildItem();
                model.RenderTransform = new RotateTransform();
                model.IsEditable = true;
                path = new Path();
                path.Name = dataModel.Name;
                model.ID = dataModel.ID;
                // The new item is added to UserPaintObjects and its ID to HistoryList before it is
                // placed on the canvas.
                UserPaintObjects.Add(model);
                HistoryList.Add(model.ID);
                model.Order = v;
                model.UserOperate = UserDrawOpreateType.DrawIrregularPolygon;
                model.UserHistoryOperate = UserHistoryOperateEnum.NoOperateHistory;
                model.Brush = maskViewModel.SelectedColor;
                model.LineWidth = maskViewModel.LineWidth;
                model.Content = path;
                AddItemHandler(model);
            }
            else
            {
                model.Visibility = Visibility.Visible;
                path = model.Content as Path;
            }

            model.IsShowResizeControl = false;
            path.IsHitTestVisible = false;
            var tempRight = 0.0;
            // PointControls must hold at least one point, because Min and Max throw on an empty
            // sequence.
            var tempLeft = dataModel.PointControls
                .Min(p => p.ControlPoint.X);
            var tempTop = dataModel.PointControls
                .Min(p => p.ControlPoint.Y);
            var tempBottom = dataModel.PointControls
                .Max(p => p.ControlPoint.Y);
            tempRight = dataModel.PointControls
                .Max(p => p.ControlPoint.X);

            // Example: the points (10,20), (50,5) and (30,40) give Start (10,5) and End (50,40),
            // which makes the item 40 wide and 35 high.
            model.Start = new Point(tempLeft, tempTop);
            model.End = new Point(tempRight, tempBottom);

            // A temporary model draws the polygon fully opaque, and any other model draws it at
            // 0.7.
            path.Opacity = maskViewModel.IsTempModel ? 1 : 0.7;
            path.Fill = model.Brush;
            path.StrokeThickness = model.LineWidth;
            path.Stroke = model.Brush;
            path.Width = Math.Abs(tempRight - tempLeft);
            path.Height = Math.Abs(tempBottom - tempTop);


            model.Width = Math.Abs(tempRight - tempLeft);
            model.Height = Math.Abs(tempBottom - tempTop);
            // A reused item may already be on the canvas, and adding the same element a second
            // time would throw.
            if (!mainCanvas.Children.Contains(model))
            {
                mainCanvas.Children.Add(model);
            }

            // The item's top-left corner is placed at the bounding box corner, so the path points
            // below are stored relative to it.
            model.SetValue(InkCanvas.TopProperty, model.Start.Y);
            model.SetValue(InkCanvas.LeftProperty, model.Start.X);
            var pts = new List<Point>();
            model.PagePoint = new List<PolygonPointModel>();
            var pt = new Point();
            foreach (var p in dataModel.PointControls)
            {
                // Each point is shifted into item-local space. With the example above, (50,5)
                // becomes (40,0).
                pt = new Point(p.ControlPoint.X - tempLeft, p.ControlPoint.Y - tempTop);
                pts.Add(pt);
                // The draggable control point is taken off the canvas once it has been folded into
                // the polygon.
                mainCanvas.Children.Remove(p); //从Canvas把控制点删掉 
                // The page position data is copied onto the point model together with its local
                // coordinates, so UpdatePolygonData can later match it by local position and
                // index.
                var polygonPointModel = new PolygonPointModel();
                polygonPointModel.CurrentPageIndex = p.CurrentPageIndex;
                polygonPointModel.IsPagePointHasValue = p.IsPagePointHasValue;
                polygonPointModel.PagePointX = p.PagePointX;
                polygonPointModel.PagePointY = p.PagePointY;
                polygonPointModel.PointX = pt.X;
                polygonPointModel.PointY = pt.Y;
                model.PagePoint.Add(polygonPointModel);
            }

            mainCanvas.InvalidateVisual();

            // The geometry is built from the local points. Its string form is kept in
            // PathGeometryData, which UpdatePolygonData parses again after a drag.
            var pathData = mainCanvas.GetPathFromPoints(pts);

            path.Data = pathData;
            model.PathGeometryData = mainCanvas.GetPathString(path.Data as PathGeometry);
            model.IsPagePointHasValue = false;
        }

        /// <summary>
        /// Wires the hover, click, reorder, history and drag-completed events of an item to this
        /// window's handlers.
        /// </summary>
        private void AddItemHandler(InkCanvasChildItem model)
        {
            if (model == null)
                return;
            model.MouseEnter += RectangleBlock_MouseEnter;
            model.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
            model.MouseLeave += VisualObject_MouseLeave;
            model.RestoreTargetVisualOrderHandler += RestoreTargetVisual;
            model.WhenAddHistoryHandler += AddHistory;
            model.WhenDragCompletedHandler += UpdatePosition;
        }

        /// <summary>
        /// After an item is dragged, refreshes the point data of the last non-removed item with
        /// that ID.
        /// </summary>
        private void UpdatePosition(string id)
        {
            var existItem = UserPaintObjects.Where(m => m.ID == id && !m.IsRemoved).LastOrDefault();
            if (existItem == null)
                return;
            UpdatePolygonData(existItem);
        }

        /// <summary>
        /// When isSelf is true, items with an order below sort keep it, and the item with this ID
        /// keeps sort. Any other item at sort moves to sort+1, and items above sort move up by one.
        /// For example, with orders A=1, B=2 and C=2, calling with B's ID and sort 2 leaves A at 1
        /// and B at 2 and moves C to 3. When isSelf is false, only the last item with this ID is
        /// set to sort, even if it is removed.
        /// </summary>
        private void RestoreTargetVisual(string id, int sort, bool isSelf)
        {
            if (isSelf)
            {
                var visibleCount = 0;
                foreach (var v in UserPaintObjects)
                {
                    if (v.IsShowRect && !v.IsRemoved)
                    {
                        if (v.Order < sort)
                        {
                            visibleCount++;
                        }
                        else if (v.Order == sort && id == v.ID)
                        {
                            v.Order = sort;
                            visibleCount++;
                        }
                        else if (v.Order == sort && id != v.ID)
                        {
                            v.Order = sort + 1;
                            visibleCount++;
                        }
                        else
                        {
                            v.Order = v.Order + 1;
                            visibleCount++;
                        }
                    }
                }
            }
            else
            {
                var vModel = UserPaintObjects.Where(v => v.ID == id).LastOrDefault();
                if (vModel == null)
                    return;
                vModel.Order = sort;
            }
        }

        /// <summary>
        /// Records an ID in the same HistoryList that item creation appends to.
        /// </summary>
        private void AddHistory(string id)
        {
            HistoryList.Add(id);
        }

        /// <summary>
        /// Rebuilds PagePoint from the points parsed out of PathGeometryData. It keeps the old page
        /// data only for a point found at the same local position and the same index.
        /// </summary>
        private void UpdatePolygonData(InkCanvasChildItem model)
        {
            if (model == null)
                return;
            var left = (double) model.GetValue(InkCanvas.LeftProperty);
            var top = (double) model.GetValue(InkCanvas.TopProperty);
            // Only items that are or were irregular polygons carry point data, so every other item
            // returns here.
            if (model.UserOperate != UserDrawOpreateType.DrawIrregularPolygon &&
                model.OriUserOperate != UserDrawOpreateType.DrawIrregularPolygon)
                return;
            var pointList = mainCanvas.GetPointsFromString(model.PathGeometryData);
            var polygonPointList = new List<PolygonPointModel>();
            foreach (var temPoint in pointList)
            {
                var polygonPointModel = new PolygonPointModel();
                polygonPointModel.PointX = temPoint.X;
                polygonPointModel.PointY = temPoint.Y;

                // Matching uses exact double equality and takes the first match. If two points
                // share coordinates, the second one fails the index check and loses its page data.
                // For example, if points 0 and 3 are both at (5,5), point 3 matches entry 0 and
                // gets no page data.
                var point = model.PagePoint.Where(a => a.PointX == temPoint.X && a.PointY == temPoint.Y)
                    .FirstOrDefault();

                if (point != null && model.PagePoint.IndexOf(point) == pointList.IndexOf(temPoint))
                {
                    polygonPointModel.IsPagePointHasValue = point.IsPagePointHasValue;
                    polygonPointModel.PagePointX = point.PagePointX;
                    polygonPointModel.PagePointY = point.PagePointY;
                    polygonPointModel.CurrentPageIndex = point.CurrentPageIndex;
                }

                polygonPointList.Add(polygonPointModel);
            }

            model.PagePoint = polygonPointList;
        }

        #endregion

        #region MainCanvas Event

        /// <summary>
        /// ProcessPloygon gets the click first. If it handles the click, or an item is already
        /// selected, no new shape is started.
        /// </summary>
        private void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ProcessPloygon(e))
            {
                return;
            }

            if (isSelected)
                return;
            isClickInInkCanvas = true;
            try
            {
                isClickInInkCanvas = true;
                if (maskViewModel.IsShowMode)
                    return;
                var p = e.GetPosition(mainCanvas);
                // Clicks on or outside the edges of drawRect are ignored. For example, with a
                // width of 800, X has to lie strictly between 0 and 800.
                if (p.X <= 0 || p.X >= (drawRect.Rect.Width))
                    return;
                if (p.Y <= 0 || p.Y >= (drawRect.Rect.Height))
                    return;
                // The shape starts as a 1×1 box. A click at (100,50) gives Start (100,50) and End
                // (101,51), which later drag logic can grow.
                var end = new Point(p.X + 1, p.Y + 1);

                visualObjectModel = null;
                var isTextBox = false;
                visualObjectModel = new InkCanvasChildItem();
                visualObjectModel.RenderTransform = new RotateTransform();
                visualObjectModel.IsEditable = true;
                // The order is -1 unless the DrawRectangle case below assigns a visible order.
                visualObjectModel.Order = -1;
                visualObjectModel.UserOperate = UserOperate;
                visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.NoOperateHistory;
                visualObjectModel.Start = p;
                visualObjectModel.End = new Point(end.X, end.Y);
                visualObjectModel.TextSize = maskViewModel.LineWidth;
                visualObjectModel.LineWidth = maskViewModel.LineWidth;
                visualObjectModel.TextFamily = maskViewModel.TextFamily;
                // The "N" format gives 32 hex digits with no dashes, so the ID reads as "visual_"
                // followed by those digits, and the content element gets the same name.
                var id = Guid.NewGuid().ToString("N");
                visualObjectModel.ID = "visual_" + id;
                FrameworkElement content = null;
                // Operation types with no case here leave content null. The method then returns
                // before anything is added to the canvas or the lists.
                switch (UserOperate)
                {
                    case UserDrawOpreateType.DrawRect:
                        visualObjectModel.IsUseFillBrush = false;
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;

                        var rectangle = new Rectangle
                        {
                            Name = "visual_" + id,
                            Width = 1,
                            Height = 1,
                            Opacity = 1
                        };
                        visualObjectModel.LineWidth = maskViewModel.LineWidth;
                        // The fill comes from a window resource, and the cast gives null if that
                        // resource is not a SolidColorBrush.
                        rectangle.Fill = Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                        rectangle.Stroke = maskViewModel.SelectPenColor;
                        rectangle.StrokeThickness = maskViewModel.LineWidth;
                        content = rectangle;
                        break;
                    case UserDrawOpreateType.DrawEllipse:
                        visualObjectModel.IsUseFillBrush = false;
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        content = new Ellipse
                        {
                            Name = "visual_" + id,
                            Width = 1,
                            Height = 1,
                            Opacity = 1,
                            Fill = Resources["ParentMainBackgroundMove"] as SolidColorBrush,
                            Stroke = maskViewModel.SelectPenColor,
                            StrokeThickness = maskViewModel.LineWidth
                        };
                        break;
                    case UserDrawOpreateType.DrawArrow:
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        content = new Path()
                        {
                            ClipToBounds = true,
                            Fill = maskViewModel.SelectPenColor,
                            Stroke = maskViewModel.StrokeBrush,
                            Data = DrawArrow(p, end),
                            IsManipulationEnabled = true,
                            Name = "visual_" + id
                        };
                        break;
                    case UserDrawOpreateType.TextBox:
                        visualObjectModel.Brush = maskViewModel.SelectedFontColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectedFontColor;
                        // MaxWidth and MaxHeight limit the text box to the space left between the
                        // click point and the far edges of drawRect. The font size is multiplied
                        // by the current scale factor.
                        content = new TextBox
                        {
                            Name = "visual_" + id,
                            MaxWidth = drawRect.Rect.Width - p.X,
                            MaxHeight = drawRect.Rect.Height - p.Y,
                            MinWidth = 100,
                            MinHeight = 20,
                            FontFamily = maskViewModel.TextFamily,
                            TextWrapping = TextWrapping.Wrap,
                            FontSize = maskViewModel.FontSize * scale,
                            Foreground = maskViewModel.SelectedFontColor,
                            Background = new SolidColorBrush(Colors.Transparent),
                            BorderBrush = new SolidColorBrush(Colors.SkyBlue),
                            BorderThickness = new Thickness(1),
                            AcceptsReturn = true
                        };
                        isTextBox = true;
                        break;
                    case UserDrawOpreateType.DrawLine1:
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        content = new Path()
                        {
                            Fill = maskViewModel.SelectPenColor,
                            Stroke = maskViewModel.StrokeBrush,
                            StrokeThickness = maskViewModel.LineWidth,
                            IsManipulationEnabled = true,
                            Name = "visual_" + id,
                            Data = DrawLine(p, end)
                        };
                        break;
                    case UserDrawOpreateType.DrawLine2:
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        // Same as DrawLine1 except for the dashed stroke and the flag passed to
                        // DrawLine.
                        content = new Path()
                        {
                            Fill = maskViewModel.SelectPenColor,
                            StrokeDashArray = new DoubleCollection() {2, 3},
                            Stroke = maskViewModel.StrokeBrush,
                            StrokeThickness = maskViewModel.LineWidth,
                            StrokeDashCap = PenLineCap.Triangle,
                            StrokeEndLineCap = PenLineCap.Square,
                            StrokeStartLineCap = PenLineCap.Round,
                            IsManipulationEnabled = true,
                            Name = "visual_" + id,
                            Data = DrawLine(p, end, true)
                        };
                        break;
                    case UserDrawOpreateType.DrawRectangle:
                        visualObjectModel.Brush = maskViewModel.SelectedColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectedColor;
                        // Visible mask rectangles get an order one past the current visible count.
                        // A cleared background instead gives order -1 and opacity 0.95, and a
                        // temporary model always uses opacity 1.
                        var v = UserPaintObjects
                            .Where(m => m.IsShowRect && !m.IsRemoved)
                            .Count();
                        if (!isClearBg)
                        {
                            v += 1;
                            visualObjectModel.OrderVisibility = Visibility.Visible;
                        }

                        visualObjectModel.Order = isClearBg ? -1 : v;
                        content = new Rectangle
                        {
                            Name = "visual_" + id,
                            Width = 1,
                            Height = 1,
                            Opacity = maskViewModel.IsTempModel ? 1 : isClearBg ? 0.95 : 0.7,
                            Fill = maskViewModel.SelectedColor,
                            StrokeThickness = maskViewModel.LineWidth,
                            Stroke = maskViewModel.StrokeBrush
                        };
                        break;
                }

                if (content == null)
                    return;
                // Hit testing is turned off on the content so clicks reach the item itself. A text
                // box turns it back on so it can take focus and typing.
                content.IsHitTestVisible = false;
                visualObjectModel.Content = content;
                if (content is TextBox)
                {
                    content.IsHitTestVisible = true;
                    (content as TextBox).TextChanged += TextBox_TextChanged;
                    (content as TextBox).MouseDoubleClick += TextBox_MouseDoubleClick;
                    (content as TextBox).LostFocus += TextBox_LostFocus;
                    AddEditMenu(visualObjectModel);
                }

                mainCanvas.Children.Add(visualObjectModel);

                // Top and Left use the smaller of the start and end coordinates. Here that is
                // always p, because end is p plus one.
                visualObjectModel.SetValue(InkCanvas.TopProperty, p.Y > end.Y ? end.Y : p.Y);
                visualObjectModel.SetValue(InkCanvas.LeftProperty, p.X > end.X ? end.X : p.X);

                // Every created item is appended to both UserPaintObjects and HistoryList.
                UserPaintObjects.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Binds the text box's Width and Height to the item's own size, so resizing the item
        /// resizes the text box. In show mode, or for content that is not a TextBox, it does
        /// nothing.
        /// </summary>
        private void AddTextBinding(InkCanvasChildItem visualObjectModel)
        {
            if (maskViewModel.IsShowMode)
                return;
            if (visualObjectModel == null || visualObjectModel.Content == null ||
                !(visualObjectModel.Content is TextBox))
                return;
            var widthBinding = new Binding
            {
                Source = visualObjectModel,
                Path = new PropertyPath("Width")
            };
            var heightBinding = new Binding
            {
                Source = visualObjectModel,
                Path = new PropertyPath("Height")
            };

            var textBox = visualObjectModel.Content as TextBox;
            textBox.SetBinding(FrameworkElement.WidthProperty, widthBinding);
            textBox.SetBinding(FrameworkElement.HeightProperty, heightBinding);
        }

        #endregion

        #region Event

        /// <summary>
        /// The cursor is kept while a button is held or a polygon is being drawn, so a drag that
        /// leaves the item keeps its move cursor.
        /// </summary>
        private void VisualObject_MouseLeave(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed
                || UserOperate == UserDrawOpreateType.DrawIrregularPolygon)
                return;
            mainCanvas.Cursor = Cursors.Arrow;
        }

        private void RectangleBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            if (maskViewModel.IsShowMode)
                return;
            if (e.LeftButton == MouseButtonState.Pressed
                || UserOperate == UserDrawOpreateType.DrawIrregularPolygon)
                return;
            // ForceCursor makes the canvas cursor win over any cursor that child elements set.
            mainCanvas.ForceCursor = true;
            mainCanvas.Cursor = Cursors.SizeAll;
        }

        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskViewModel.IsShowMode)
                return;
            // Routes a preview click on a text box into the same selection logic as the item
            // click.
            VisualObject_MouseLeftButtonDown(sender, e);
        }

        /// <summary>
        /// Selecting an item first commits any pending polygon, then clears every earlier selection
        /// and marks only this item as selected.
        /// </summary>
        private void VisualObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskViewModel.IsShowMode
                || UserOperate == UserDrawOpreateType.DrawIrregularPolygon)
                return;
            ReStorePath();
            if (sender is InkCanvasChildItem)
            {
                var visual = sender as InkCanvasChildItem;
                if (visual == null)
                    return;
                var selectedItems = UserPaintObjects.Where(v => v.IsSelected || v.IsUserSelected);
                foreach (var v in selectedItems)
                {
                    v.IsSelected = false;
                    v.IsUserSelected = false;
                }

                // The background mode follows the clicked item. An item whose rectangle is hidden
                // counts as drawn on a cleared background.
                isClearBg = !visual.IsShowRect;
                visual.IsSelected = true;

                mainCanvas.ResizeEnabled = true;
                // Polygons cannot be resized through the canvas, and they reset the pending draw
                // type to no operation.
                if (visual.UserOperate == UserDrawOpreateType.DrawIrregularPolygon)
                {
                    tempDrawOperateType = UserDrawOpreateType.NoOpreate;
                    mainCanvas.ResizeEnabled = false;
                }
                else tempDrawOperateType = visual.UserOperate;

                ReSetSelectOperate(visual.UserOperate, visual.Brush);
                userEditingMode = InkCanvasEditingMode.None;
                visual.IsUserSelected = true;

                // This flag makes MainCanvas_MouseLeftButtonDown return early, so a click after a
                // selection does not create a new shape.
                isSelected = true;
            }

        }

        /// <summary>
        /// Removes the border and selection from rectangle items that are shown and selected and
        /// are not eraser items. The rectangle whose Name equals name is left as is.
        /// </summary>
        private void ClearRectBorder(string name = "")
        {
            foreach (var v in UserPaintObjects)
            {
                // Eraser and mask text items are skipped, as are items that are hidden or not
                // selected.
                if (v.UserOperate != UserDrawOpreateType.Eraser
                    && v.UserOperate != UserDrawOpreateType.TextBoxWithMask && v.IsShowRect && v.IsSelected)
                    if ((v.Content as Rectangle) != null)
                    {
                        var rect = v.Content as Rectangle;
                        if (rect?.Name != name)
                        {
                            // The border is hidden by setting its thickness to zero and its stroke
                            // to transparent, and the item is deselected.
                            rect.StrokeThickness = 0;
                            v.IsSelected = false;
                            rect.Stroke = new SolidColorBrush(Colors.Transparent);
                        }
                    }
            }
        }

        /// <summary>
        /// Converts each item's Start and End from screen coordinates to canvas coordinates and
        /// resizes the item to match. Start and End must therefore hold screen points before this
        /// is called. All the work is queued on the dispatcher at Render priority, so it runs after
        /// the caller returns.
        /// </summary>
        public void Resizechildren()
        {
            var width = 0d;
            var height = 0d;
            mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Eraser, stroke and polygon items are skipped. Polygons keep item-local points
                // relative to Left/Top instead.
                foreach (var item in UserPaintObjects)
                {
                    //设置item
                    if (item.IsRemoved || item.UserOperate == UserDrawOpreateType.Eraser
                                       || item.UserOperate == UserDrawOpreateType.TextBoxWithMask || item.IsStroke
                                       || item.UserOperate == UserDrawOpreateType.DrawIrregularPolygon
                                       || item.OriUserOperate == UserDrawOpreateType.DrawIrregularPolygon)
                        continue;
                    // Eraser, mask text, stroke and polygon items never reach this point, so their
                    // Start and End stay as they are.
                    item.Start = mainCanvas.PointFromScreen(item.Start);
                    item.End = mainCanvas.PointFromScreen(item.End);
                    width = Math.Abs(item.End.X - item.Start.X);
                    height = Math.Abs(item.End.Y - item.Start.Y);
                    if (item.Content is Path)
                    {
                        var path = item.Content as Path;
                        path.Width = Math.Abs(item.End.X - item.Start.X);
                        path.Height = Math.Abs(item.End.Y - item.Start.Y);

                        // Path items get 15 pixels of padding on each side. For example, Start
                        // (100,100) and End (200,150) give a 130×80 item placed at Left 85 and Top
                        // 85.
                        path.Width = path.Width + 30;
                        path.Height = path.Height + 30;

                        item.Width = path.Width;
                        item.Height = path.Height;


                        item.SetValue(InkCanvas.TopProperty, Math.Min(item.Start.Y, item.End.Y) - 15);
                        item.SetValue(InkCanvas.LeftProperty, Math.Min(item.Start.X, item.End.X) - 15);

                        item.Dispatcher.Invoke(new Action(() =>
                        {
                            // The canvas endpoints are mapped into the item's own coordinates, so
                            // the arrow or line is redrawn inside the padded box.
                            var p1 = mainCanvas.TranslatePoint(item.Start, item);
                            var p2 = mainCanvas.TranslatePoint(item.End, item);
                            if (item.UserOperate == UserDrawOpreateType.DrawArrow)
                            {
                                path.Data = DrawArrow(p1, p2);
                            }
                            else
                            {
                                path.Data = DrawLine(p1, p2, item.UserOperate == UserDrawOpreateType.DrawLine2);
                            }
                        }), DispatcherPriority.Render);
                    }
                    else
                    {
                        // The scale is the new width divided by the old width and is stored in the
                        // shared field that new text boxes also use. For example, a width that
                        // grows from 100 to 200 gives a scale of 2, which turns a 14-point font
                        // into 28.
                        scale = width / item.Width;
                        item.Height = height;
                        item.Width = width;
                        item.SetValue(InkCanvas.TopProperty, Math.Min(item.Start.Y, item.End.Y));
                        item.SetValue(InkCanvas.LeftProperty, Math.Min(item.Start.X, item.End.X));
                        var left = (double) item.GetValue(InkCanvas.LeftProperty);
                        var top = (double) item.GetValue(InkCanvas.TopProperty);
                        if (item.UserOperate == UserDrawOpreateType.TextBox &&
                            item.Content is TextBox)
                        {
                            var textBox = item.Content as TextBox;
                            if (textBox != null)
                            {
                                var size = textBox.FontSize * scale;
                                // An old width of zero makes the scale infinite or NaN. In that
                                // case the view model's font size is used instead.
                                if (double.IsNaN(size) || double.IsInfinity(size))
                                {
                                    size = maskViewModel.FontSize;
                                    // Font sizes are never set below 12 on either branch.
                                    size = size < 12 ? 12 : size;
                                    textBox.FontSize = size;
                                }
                                else
                                {
                                    size = size < 12 ? 12 : size;
                                    textBox.FontSize = size;
                                }

                                // The text box may grow only up to the canvas edges measured from
                                // the item's start point.
                                textBox.MaxWidth = Math.Abs(this.mainCanvas.ActualWidth - item.Start.X);
                                textBox.MaxHeight = Math.Abs(this.mainCanvas.ActualHeight - item.Start.Y);
                                item.TextSize = textBox.FontSize;
                            }
                        }
                    }
                }

                // The cover control is hidden by a second Render-priority call queued after all
                // items have been updated.
                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    coverUc.Visibility = Visibility.Collapsed;
                }), DispatcherPriority.Render);
            }), DispatcherPriority.Render);
        }

        #endregion
    }
}

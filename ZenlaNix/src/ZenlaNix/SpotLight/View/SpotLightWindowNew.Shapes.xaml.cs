/*
 * Lets the user draw shapes on the window's ink canvas and then select and edit them. A left click
 * inside drawRect creates a 1x1 item for the current tool, such as a rectangle, ellipse, arrow,
 * line or text box, and records it in UserPaintObjects and HistoryList. Clicking an existing item
 * selects it. An irregular polygon switches between two states: ShowAsPointControl hides the
 * finished item and puts a point control on each vertex, grouped in a DataModel on
 * mainCanvas.DataModels. ReStorePath turns every pending DataModel back into a filled Path item
 * through AddIrregularPolygon. Both state changes lock PolygonLocker, and selecting any item calls
 * ReStorePath first, so polygons leave point-edit mode before the selection changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.SpotLightLib.SpotLight.Behaviors;
using ZenlaNix.SpotLight.UserControls;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Windows.View;

namespace ZenlaNix.SpotLight.View
{
    public partial class SpotLightWindowNew : FrameworkBaseWindow
    {
        #region 用户绘制不规则图形

        /// <summary>
        /// Puts a finished irregular polygon into point-edit mode. The path string holds points
        /// local to the item, so each point is shifted by the item's InkCanvas Left and Top.
        /// Example: an item at Left 100, Top 50 with point (20, 10) gives ControlPoint (120, 60).
        /// The 10x10 control is placed at (115, 55), so its centre sits on the vertex. A null item,
        /// or one that is neither currently nor originally a polygon, is ignored.
        /// </summary>
        private void ShowAsPointControl(InkCanvasChildItem model)
        {
            lock (PolygonLocker)
            {
                if (model == null)
                {
                    return;
                }

                if (model.UserOperate != UserDrawOpreateType.IrregularPolygon && model.OriUserOperate != UserDrawOpreateType.IrregularPolygon)
                {
                    return;
                }

                var exitDataList = mainCanvas.GetPointsFromString(model.PathGeometryData);
                // The DataModel takes the item's ID, which is how AddIrregularPolygon later finds
                // and reuses this same item instead of creating a new one.
                var newModel = new DataModel {
                    ID = model.ID,
                    Name = model.Name
                };
                // The item is only hidden while its point controls are shown; AddIrregularPolygon
                // makes it visible again.
                model.Visibility = Visibility.Collapsed;

                // With editing mode None the InkCanvas takes no ink or selection input while the
                // point controls are on it.
                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                // CurrentId keeps this item's ID until ReStorePath resets it to an empty string.
                mainCanvas.CurrentId = model.ID;
                var left = (double)model.GetValue(InkCanvas.LeftProperty);
                var top = (double)model.GetValue(InkCanvas.TopProperty);
                foreach (var p in exitDataList)
                {
                    var dragControl = new DragPointControl();
                    // Page data is matched by exact double equality against the stored PagePoint
                    // coordinates, and the first match wins. A vertex with no match keeps the
                    // control's default page values.
                    var findModel = model.PagePoint.Where(a => a.PointX == p.X && a.PointY == p.Y).FirstOrDefault();
                    if (findModel != null)
                    {
                        dragControl.IsPagePointHasValue = findModel.IsPagePointHasValue;
                        dragControl.PagePointX = findModel.PagePointX;
                        dragControl.PagePointY = findModel.PagePointY;
                        dragControl.CurrentPageIndex = findModel.CurrentPageIndex;
                    }
                    var behavior = new DragControlDragBehavior();
                    Interaction.GetBehaviors(dragControl).Add(behavior);
                    dragControl.Height = 10;
                    dragControl.Width = 10;
                    dragControl.ControlPoint = new Point(p.X + left, p.Y + top);
                    dragControl.SetValue(InkCanvas.LeftProperty, dragControl.ControlPoint.X - 5);
                    dragControl.SetValue(InkCanvas.TopProperty, dragControl.ControlPoint.Y - 5);
                    dragControl.ID = model.ID;
                    // Each control is stored in newModel.PointControls as well as on the canvas.
                    // AddIrregularPolygon reads the final vertex positions from that list and uses
                    // it to take the controls off the canvas.
                    mainCanvas.Children.Add(dragControl);
                    newModel.PointControls.Add(dragControl);
                }

                mainCanvas.DataModels.Add(newModel);
                mainCanvas.InvalidateVisual();
                UserOperate = UserDrawOpreateType.None;
            }
        }

        /// <summary>
        /// Commits every polygon in point-edit mode back into a Path item and then clears the edit
        /// state. When no DataModel is pending it returns at once and leaves UserOperate, CurrentId
        /// and IsDrawNewPoint unchanged.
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
                    // DataModels is cleared only after this loop has rebuilt every entry, so the
                    // collection is not changed while it is being enumerated.
                    AddIrregularPolygon(item);
                }

                mainCanvas.DataModels.Clear();
                mainCanvas.CurrentId = "";
                // This clears the dataModel field; inside AddIrregularPolygon the parameter of the
                // same name hides this field.
                dataModel = null;
                mainCanvas.InvalidateVisual();
                UserOperate = UserDrawOpreateType.None;
                mainCanvas.IsDrawNewPoint = false;
            }
        }

        /// <summary>
        /// Builds or updates the Path item for one DataModel from the current positions of its
        /// point controls. At least one point control is needed, because Enumerable.Min and Max
        /// throw on an empty sequence.
        /// </summary>
        private void AddIrregularPolygon(DataModel dataModel)
        {
            if (dataModel == null)
            {
                return;
            }

            // The last item with this ID that is not removed and has IsShowRect is reused; a new
            // item is created only when there is none.
            var model = UserPaintObjects.Where(m => m.ID == dataModel.ID && !m.IsRemoved && m.IsShowRect).LastOrDefault();
            Path polygon  = null;
            if (model == null)
            {
                // A new polygon's Order is the number of shown, non-removed items, plus one when
                // isClearBg is false. Example: 3 such items give Order 4, or 3 when isClearBg is
                // true.
                var count = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved).Count();
                if (!isClearBg)
                {
                    count++;
                }
                model = new InkCanvasChildItem
                {
                    RenderTransform = new RotateTransform()
                };
                model.IsEditable = true;
                polygon = new Path();
                polygon.Name = dataModel.Name;
                model.ID = dataModel.ID;
                // Only a newly created item is added to UserPaintObjects and HistoryList and given
                // handlers; a reused item keeps the subscriptions it already has.
                UserPaintObjects.Add(model);
                HistoryList.Add(model.ID);
                model.Order = count;
                model.UserOperate = UserDrawOpreateType.IrregularPolygon;
                model.UserHistoryOperate = UserHistoryOperateEnum.Add;
                model.Brush = maskViewModel.SelectedColor;
                model.LineWidth = maskViewModel.LineWidth;
                model.Content = polygon;
                AddItemHandler(model);
            }
            else
            {
                model.Visibility = Visibility.Visible;
                polygon = model.Content as Path;
            }
            model.IsShowResizeControl = false;
            // Because the Path is not hit-testable, mouse input reaches the enclosing item, which
            // carries the handlers wired in AddItemHandler.
            polygon.IsHitTestVisible = false;

            double maxX = 0;
            // Example: controls at (110,220), (150,200) and (130,260) give minLeft 110, minTop
            // 200, maxX 150 and maxTop 260. The result is a 40x60 item with local points (0,20),
            // (40,0) and (20,60).
            var minLeft = dataModel.PointControls.Min(p => p.ControlPoint.X);
            var minTop = dataModel.PointControls.Min(p => p.ControlPoint.Y);
            var maxTop = dataModel.PointControls.Max(p => p.ControlPoint.Y);

            // The item spans from (minLeft, minTop) to (maxX, maxTop).
            maxX = dataModel.PointControls.Max(p => p.ControlPoint.X);
            model.Start = new Point(minLeft, minTop);
            model.End = new Point(maxX, maxTop);
            // The polygon is fully opaque in temp mode and 0.7 otherwise; fill and stroke both use
            // the item's brush.
            polygon.Opacity = maskViewModel.IsTempModel ? 1 : 0.7;
            polygon.Fill = model.Brush;
            polygon.StrokeThickness = model.LineWidth;
            polygon.Stroke = model.Brush;
            polygon.Width = Math.Abs(maxX - minLeft);
            polygon.Height = Math.Abs(maxTop - minTop); 
            model.Width = Math.Abs(maxX - minLeft);
            model.Height = Math.Abs(maxTop - minTop);
            // The Contains check keeps a reused item from being added twice; WPF throws when an
            // element that already has a visual parent is added again.
            if (!mainCanvas.Children.Contains(model))
            {
                mainCanvas.Children.Add(model);
            }
            model.SetValue(InkCanvas.TopProperty, model.Start.Y);
            model.SetValue(InkCanvas.LeftProperty, model.Start.X);
            var points = new List<Point>();
            // PagePoint is rebuilt in vertex order with coordinates relative to Start. These are
            // the same values the path string holds, and the values ShowAsPointControl and
            // UpdatePolygonData match against.
            model.PagePoint = new List<PolygonPointModel>();
            Point point = new Point();
            foreach (var p in dataModel.PointControls)
            {
                point = new Point(p.ControlPoint.X - minLeft, p.ControlPoint.Y - minTop);
                points.Add(point);
                // Each point control is removed from the canvas as soon as it has been read, so
                // only the polygon remains afterwards.
                mainCanvas.Children.Remove(p);

                var pagePoint = new PolygonPointModel();
                pagePoint.CurrentPageIndex = p.CurrentPageIndex;
                pagePoint.IsPagePointHasValue = p.IsPagePointHasValue;
                pagePoint.PagePointX = p.PagePointX;
                pagePoint.PagePointY = p.PagePointY;
                pagePoint.PointX = point.X;
                pagePoint.PointY = point.Y;
                model.PagePoint.Add(pagePoint);
            }
            mainCanvas.InvalidateVisual();
            // The geometry is also turned into PathGeometryData, which is the string
            // ShowAsPointControl parses the next time the polygon is edited.
            var geometry = mainCanvas.GetPathFromPoints(points);
            polygon.Data = geometry;
            model.PathGeometryData = mainCanvas.GetPathString(polygon.Data as PathGeometry);
            model.IsPagePointHasValue = false;
        }

        /// <summary>
        /// Connects the item's mouse events and its ordering, history and drag-completed callbacks
        /// to this window. Each call adds another subscription, so a second call for the same item
        /// would run every handler twice.
        /// </summary>
        private void AddItemHandler(InkCanvasChildItem model)
        {
            if (model == null)
            {
                return;
            }

            model.MouseEnter += RectangleBlock_MouseEnter;
            model.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
            model.MouseLeave += VisualObject_MouseLeave;
            model.RestoreTargetVisualOrderHandler += RestoreTargetVisual;
            model.WhenAddHistoryHandler += AddHistory;
            model.WhenDragCompletedHandler += UpdatePosition;
        }

        /// <summary>
        /// After a drag completes, refreshes the page data of the last non-removed item with this
        /// ID. UpdatePolygonData ignores items that are not polygons.
        /// </summary>
        private void UpdatePosition(string id)
        {
            var user = UserPaintObjects.Where(m => m.ID == id && !m.IsRemoved).LastOrDefault();
            if (user == null)
            {
                return;
            }
            UpdatePolygonData(user);
        }

        /// <summary>
        /// With isSelf, every shown, non-removed item is renumbered around sort. Lower orders stay,
        /// the item with this ID keeps sort if it already has it, any other item at sort moves to
        /// sort + 1, and every higher order goes up by one. Example: sort 2 with orders 1, 2 (this
        /// ID), 2 (other) and 3 gives 1, 2, 3, 4.
        /// </summary>
        private void RestoreTargetVisual(string id, int sort, bool isSelf)
        {
            if (isSelf)
            {
                var index = 0;
                foreach (var item in UserPaintObjects)
                {
                    if (item.IsShowRect && !item.IsRemoved)
                    { 
                        if (item.Order < sort)
                        {
                            index++;
                        }
                        else if (item.Order == sort && id == item.ID)
                        {
                            item.Order = sort;
                            index++;
                        }
                        else if (item.Order == sort && id != item.ID)
                        {
                            item.Order = sort + 1;
                            index++;
                        }
                        else
                        {
                            item.Order += 1;
                            index++;
                        }
                    }
                }
            }
            else
            {
                // Without isSelf, only the last item with this ID is given sort, whether removed
                // or not, and no other item is shifted.
                var user = UserPaintObjects.Where(v => v.ID == id).LastOrDefault();
                if (user == null)
                {
                    return;
                }
                user.Order = sort;
            }
        }

        /// <summary>
        /// Runs through each item's WhenAddHistoryHandler; the id is appended even when it is
        /// already in the list.
        /// </summary>
        private void AddHistory(string id)
        {
            HistoryList.Add(id);
        }

        /// <summary>
        /// Rebuilds a polygon's PagePoint list from its current path string. A point keeps its page
        /// data only when its first coordinate match in PagePoint is at the same index as the
        /// point. Example: path points A, B with entries A, B keep both; entries stored as B, A
        /// lose both.
        /// </summary>
        private void UpdatePolygonData(InkCanvasChildItem model)
        {
            if (model == null)
            {
                return;
            }

            var left = (double)model.GetValue(InkCanvas.LeftProperty);
            var top = (double)model.GetValue(InkCanvas.TopProperty);
            if (model.UserOperate != UserDrawOpreateType.IrregularPolygon && model.OriUserOperate != UserDrawOpreateType.IrregularPolygon)
            {
                return;
            }

            // The parsed points are local to the item, so a drag that changes only Left and Top
            // leaves them equal to the stored entries and the page data is kept.
            var exitDataList = mainCanvas.GetPointsFromString(model.PathGeometryData);
            var pointList = new List<PolygonPointModel>();
            foreach (var p in exitDataList)
            {
                var pointModel = new PolygonPointModel();
                pointModel.PointX = p.X;
                pointModel.PointY = p.Y;
                var findModel = model.PagePoint.Where(a => a.PointX == p.X && a.PointY == p.Y).FirstOrDefault();
                if (findModel != null && model.PagePoint.IndexOf(findModel) == exitDataList.IndexOf(p))
                {
                    pointModel.IsPagePointHasValue = findModel.IsPagePointHasValue;
                    pointModel.PagePointX = findModel.PagePointX;
                    pointModel.PagePointY = findModel.PagePointY;
                    pointModel.CurrentPageIndex = findModel.CurrentPageIndex;
                }
                pointList.Add(pointModel);
            }
            model.PagePoint = pointList;
        }

        #endregion
        /// <summary>
        /// Starts a new shape at the click position, after several early exits.
        /// </summary>
        private void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ProcessPloygon gets the click first, and a true result ends the handler. After that,
            // isSelected (set when an item is clicked) stops a new shape while an item is
            // selected.
            if (ProcessPloygon(e))
            {
                return;
            }
            if (isSelected)
            {
                return;
            }
            isClickInInkCanvas = true;
            // Any exception in this block is caught by the empty catch below, and the handler then
            // returns.
            try
            {
                isClickInInkCanvas = true;
                if (maskViewModel.IsShowMode)
                {
                    return;
                }
                var point = e.GetPosition(mainCanvas);
                // Only clicks strictly inside drawRect start a shape; a point on an edge or beyond
                // it is ignored.
                if (point.X <= 0 || point.X >= drawRect.Rect.Width || point.Y <= 0 || point.Y >= drawRect.Rect.Height)
                {
                    return;
                }
                // End is one pixel right of and below Start, so the new shape begins at 1x1 rather
                // than zero size.
                var point2 = new Point(point.X + 1, point.Y + 1);
                visualObjectModel = null;
                visualObjectModel = new InkCanvasChildItem
                {
                    RenderTransform = new RotateTransform()
                };
                visualObjectModel.IsEditable = true;
                // -1 is the default Order; only the Rectangle tool gives a numbered order.
                visualObjectModel.Order = -1;
                visualObjectModel.UserOperate = UserOperate;
                visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.Add;
                visualObjectModel.Start = point;
                visualObjectModel.End = new Point(point2.X, point2.Y);
                visualObjectModel.TextSize = maskViewModel.LineWidth;
                visualObjectModel.LineWidth = maskViewModel.LineWidth;
                visualObjectModel.TextFamily = maskViewModel.TextFamily;
                // The "N" format gives 32 hex digits with no hyphens. The same "visual_" + guid
                // string is used as the item's ID and the element's Name.
                string guid = Guid.NewGuid().ToString("N");
                visualObjectModel.ID = "visual_" + guid;
                FrameworkElement element = null;//目标绘制到画布上的图形
                var isSaveBindingTextBox = false;
                switch (UserOperate)
                {
                    case UserDrawOpreateType.DrawRect:
                        visualObjectModel.IsUseFillBrush = false;
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        element = new Rectangle
                        {
                            Name = "visual_" + guid,
                            Width = 1,
                            Height = 1,
                            Opacity = 1,
                            Fill = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush,
                            Stroke = maskViewModel.SelectPenColor
                        };
                        visualObjectModel.LineWidth = maskViewModel.LineWidth;
                        (element as Rectangle).StrokeThickness = maskViewModel.LineWidth;
                        break;
                    case UserDrawOpreateType.Ellipse:
                        visualObjectModel.IsUseFillBrush = false;
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        element = new Ellipse
                        {
                            Name = "visual_" + guid,
                            Fill = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush,
                            Width = 1,
                            Height = 1,
                            Stroke = maskViewModel.SelectPenColor,
                            Opacity = 1,
                            StrokeThickness = maskViewModel.LineWidth
                        };
                        break;
                    case UserDrawOpreateType.Arrow:
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        element = new Path
                        {
                            ClipToBounds = true,
                            Fill = maskViewModel.SelectPenColor,
                            Stroke = maskViewModel.StrokeBrush,
                            Data = DrawArrow(point, point2, Math.PI / 12 * 1, 20),
                            IsManipulationEnabled = true,
                            Name = "visual_" + guid
                        };
                        break;
                    case UserDrawOpreateType.Text:
                        visualObjectModel.Brush = maskViewModel.SelectedFontColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectedFontColor;
                        element = new TextBox
                        {
                            Name = "visual_" + guid,
                            MaxWidth = drawRect.Rect.Width - point.X,
                            MaxHeight = drawRect.Rect.Height - point.Y,
                            MinWidth = 100,
                            MinHeight = 20,
                            FontFamily = maskViewModel.TextFamily,
                            TextWrapping = TextWrapping.Wrap,
                            FontSize = maskViewModel.FontSize * scale,
                            Foreground = maskViewModel.SelectedFontColor,
                            Background = new SolidColorBrush(Colors.Transparent),
                            BorderBrush = new SolidColorBrush(Colors.SkyBlue),
                            BorderThickness = new Thickness(1),
                            AcceptsReturn = true,
                        };
                        isSaveBindingTextBox = true;
                        break;
                    case UserDrawOpreateType.StraightLine:
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        element = new Path
                        {
                            Fill = maskViewModel.SelectPenColor,
                            Stroke = maskViewModel.StrokeBrush,
                            StrokeThickness = maskViewModel.LineWidth,
                            IsManipulationEnabled = true,
                            Name = "visual_" + guid,
                            Data = DrawLine(point, point2, false)
                        };
                        break;
                    case UserDrawOpreateType.DashLine:
                        visualObjectModel.Brush = maskViewModel.SelectPenColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectPenColor;
                        element = new Path
                        {
                            Fill = maskViewModel.SelectPenColor,
                            Stroke = maskViewModel.StrokeBrush,
                            StrokeThickness = maskViewModel.LineWidth,
                            StrokeDashArray = new DoubleCollection() { 2, 3 },
                            StrokeDashCap = System.Windows.Media.PenLineCap.Triangle,
                            StrokeEndLineCap = System.Windows.Media.PenLineCap.Square,
                            StrokeStartLineCap = System.Windows.Media.PenLineCap.Round,
                            IsManipulationEnabled = true,
                            Name = "visual_" + guid,
                            Data = DrawLine(point, point2, true)
                        };
                        break;
                    case UserDrawOpreateType.Rectangle:
                        visualObjectModel.Brush = maskViewModel.SelectedColor;
                        visualObjectModel.StrokeBrush = maskViewModel.SelectedColor;
                        // With isClearBg the rectangle gets Order -1 and its order label stays
                        // hidden. Otherwise it gets the next number, for example Order 3 when 2
                        // items are shown, and the label is visible.
                        var count = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved).Count();
                        if (!isClearBg)
                        {
                            count++;
                            visualObjectModel.OrderVisibility = Visibility.Visible;
                        }
                        visualObjectModel.Order = isClearBg ? -1 : count;

                        element = new Rectangle
                        {
                            Name = "visual_" + guid,
                            Width = 1,
                            Height = 1,
                            Opacity = maskViewModel.IsTempModel ? 1 : (isClearBg ? 0.95 : 0.7),
                            Fill = maskViewModel.SelectedColor,
                            StrokeThickness = maskViewModel.LineWidth,
                            Stroke = maskViewModel.StrokeBrush
                        };
                        break;
                    // Any other tool leaves element null, so nothing is added to the canvas or the
                    // lists.
                    default:
                        break;
                }

                if (element != null)
                {
                    // Shapes are not hit-testable, so clicks reach the enclosing item. A TextBox
                    // is the exception: it stays hit-testable so it can take focus and text, and
                    // it gets text, double-click and focus handlers plus an edit menu.
                    element.IsHitTestVisible = false;
                    visualObjectModel.Content = element;
                    if (element is TextBox) 
                    {
                        element.IsHitTestVisible = true;
                        (element as TextBox).TextChanged += TextBox_TextChanged;
                        (element as TextBox).MouseDoubleClick += TextBox_MouseDoubleClick;
                        (element as TextBox).LostFocus += TextBox_LostFocus;
                        AddEditMenu(visualObjectModel);
                    }
                    mainCanvas.Children.Add(visualObjectModel);
                    // Top and Left take the smaller of the two corners; since point2 is point plus
                    // one, this is always the click point.
                    visualObjectModel.SetValue(InkCanvas.TopProperty, point.Y > point2.Y ? point2.Y : point.Y);
                    visualObjectModel.SetValue(InkCanvas.LeftProperty, point.X > point2.X ? point2.X : point.X);
                    // The item is recorded in UserPaintObjects and HistoryList only when an
                    // element was created for it.
                    UserPaintObjects.Add(visualObjectModel);
                    HistoryList.Add(visualObjectModel.ID);
                } 
            }
            catch
            {
            }
        }

        /// <summary>
        /// Binds the TextBox's Width and Height to the item's, so resizing the item resizes the
        /// text box. Nothing is bound in show mode or when the content is not a TextBox.
        /// </summary>
        private void AddTextBinding(InkCanvasChildItem visualObjectModel)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            if (visualObjectModel == null || visualObjectModel.Content == null || !(visualObjectModel.Content is TextBox))
            {
                return;
            }
            var widthBinding = new Binding();
            widthBinding.Source = visualObjectModel;
            widthBinding.Path = new System.Windows.PropertyPath("Width");
            var heightBinding = new Binding();
            heightBinding.Source = visualObjectModel;
            heightBinding.Path = new System.Windows.PropertyPath("Height");
            var textBox = (visualObjectModel.Content as TextBox);
            textBox.SetBinding(FrameworkElement.WidthProperty, widthBinding);
            textBox.SetBinding(FrameworkElement.HeightProperty, heightBinding);
        }

        /// <summary>
        /// Puts back the arrow cursor when the pointer leaves an item, except while the left button
        /// is held or a polygon is being drawn.
        /// </summary>
        private void VisualObject_MouseLeave(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed || UserOperate == UserDrawOpreateType.IrregularPolygon)
            {
                return;
            }
            mainCanvas.Cursor = Cursors.Arrow;
        }

        private void RectangleBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed || UserOperate == UserDrawOpreateType.IrregularPolygon)
            {
                return;
            }
            // ForceCursor makes the canvas's SizeAll cursor win over any cursor set by its
            // children.
            mainCanvas.ForceCursor = true;
            mainCanvas.Cursor = Cursors.SizeAll;
        }

        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            // The text box's sender is passed on unchanged, so the selection part of
            // VisualObject_MouseLeftButtonDown runs only when that sender is an
            // InkCanvasChildItem; otherwise only ReStorePath runs.
            VisualObject_MouseLeftButtonDown(sender, e);
        }

        /// <summary>
        /// Selects the clicked item. ReStorePath runs first, so any polygon still in point-edit
        /// mode is committed before the selection changes.
        /// </summary>
        private void VisualObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskViewModel.IsShowMode || UserOperate == UserDrawOpreateType.IrregularPolygon)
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
                foreach (var item in UserPaintObjects.Where(v => v.IsSelected || v.IsUserSelected))
                {
                    item.IsSelected = false;
                    item.IsUserSelected = false;
                }
                // isClearBg follows the clicked item; MainCanvas_MouseLeftButtonDown and
                // AddIrregularPolygon read it when numbering new items.
                isClearBg = !model.IsShowRect;
                model.IsSelected = true;
                mainCanvas.ResizeEnabled = true;
                // A selected polygon cannot be resized through the canvas and sets
                // tempDrawOperateType to None; other items pass their own operation on.
                if (model.UserOperate == UserDrawOpreateType.IrregularPolygon)
                {
                    tempDrawOperateType = UserDrawOpreateType.None;
                    mainCanvas.ResizeEnabled = false;
                }
                else
                { 
                    tempDrawOperateType = model.UserOperate;
                }
                ReSetSelectOperate(model.UserOperate, model.Brush);
                userEditingMode = InkCanvasEditingMode.None;
                model.IsUserSelected = true;
                // With isSelected true, MainCanvas_MouseLeftButtonDown returns before drawing, so
                // a click on the canvas does not start a new shape.
                isSelected = true;
            }
        }

        /// <summary>
        /// Removes the border from every selected, shown Rectangle item (eraser and highlight items
        /// excepted) and deselects it, skipping only the rectangle whose Name equals name.
        /// Rectangles created in this class are named "visual_" plus a GUID, so the default empty
        /// name skips none of them.
        /// </summary>
        private void ClearRectBorder(string name = "")
        {
            foreach (var item in UserPaintObjects)
            {
                if (item.UserOperate != UserDrawOpreateType.Eraser && item.UserOperate != UserDrawOpreateType.Hightlit && item.IsShowRect && item.IsSelected && item.Content is Rectangle)
                {
                    var element = item.Content as Rectangle;
                    if (element != null && element.Name != name)
                    {
                        element.StrokeThickness = 0;
                        item.IsSelected = false;
                        element.Stroke = new SolidColorBrush(Colors.Transparent);
                    }
                }
            }
        }
    }
}

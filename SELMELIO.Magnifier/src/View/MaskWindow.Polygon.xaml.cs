/*
 * Handles left-button input on the mask window's ink canvas: clearing a selection, erasing a
 * painted object under the cursor, cutting a dragged selection rectangle out of a full-window
 * mask, and editing polygon shapes. Editing a polygon swaps the shape for draggable vertex
 * controls. ShowAsPointControl takes the shape and its order label off the canvas, adds one
 * DragPointControl per vertex and records them in a DataModel in mainCanvas.DataModels. Another
 * double-click or a click away from the vertices calls ReStorePath, which runs AddIrregularPolygon
 * for each DataModel to rebuild the Path from the control positions. The state these methods share
 * is UserPaintObjects, mainCanvas.DataModels, UserOperate and PolygonLocker.
 */
using DragControlDragBehavior = SELMELIO.SpotLightLib.SpotLight.Behaviors.DragControlDragBehavior;
using ZenlaNix.SpotLight.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Ink;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using System.Windows.Interactivity;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Enums;
using SELMELIO.Windows.View;
using SELMELIO.Magnifier.SpotLight.UserControls;

namespace SELMELIO.Magnifier.SpotLight.View
{
    public partial class MaskWindow : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        #region Event
        private void MainCanvas_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The click is converted to screen coordinates once, so that each canvas child can
            // hit-test it in its own coordinate space below.
            Point clickPoint = PointToScreen(e.GetPosition(this));
            // A selection flag that is still set while the canvas reports no selected elements
            // means the click landed outside the selection. The flag and the IsSelected marks are
            // cleared, and the drawing tool, editing mode and toolbar state saved before selecting
            // are restored.
            if (isSelected && mainCanvas.GetSelectedElements().Count == 0)
            {
                isSelected = false;
                foreach (var item in UserPaintObjects.Where(v => v.IsSelected))
                {
                    item.IsSelected = false;
                }
                UserOperate = tempDrawOperateType;
                mainCanvas.EditingMode = userEditingMode;
                mainCanvas.Cursor = Cursors.Arrow;
                ReSetSelectOperate(UserOperate);
                return;
            }

            // In eraser mode the loop stops at the first canvas child whose hit test returns an
            // element. If that element matches no visible model, the whole erase is abandoned
            // rather than trying later children.
            if (UserOperate == UserDrawOpreateType.Rubber)
            {
                VisualObjectModel model = null;
                FrameworkElement element = null;
                foreach (FrameworkElement c in mainCanvas.Children)
                {
                    var i = c.PointFromScreen(clickPoint);
                    element = c.InputHitTest(i) as FrameworkElement;
                    if (element != null)
                    {
                        // The name test is on the runtime type, so any template part whose type
                        // name starts with "textbox" goes through the TextBox branch.
                        if (element.GetType().Name.StartsWith("textbox", StringComparison.OrdinalIgnoreCase))
                        {
                            // The hit test returns a part inside the TextBox template; the owning
                            // TextBox is reached by climbing exactly five visual parents. An
                            // unnamed or non-TextBox result moves on to the next child.
                            TextBox textBox = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(element))))) as TextBox;
                            if (textBox == null || String.IsNullOrEmpty(textBox.Name))
                                continue;

                            // LastOrDefault is used because UserPaintObjects is append-only and
                            // can hold several entries with the same visual name; the latest one
                            // wins.
                            model = UserPaintObjects.Where(v => v.VisualObject != null && v.IsVisivile && v.VisualObject.Name == textBox.Name).LastOrDefault();

                            if (model != null)
                                break;
                            else
                                return;
                        }
                        else
                        {
                            model = UserPaintObjects.Where(v => v.VisualObject != null && v.IsVisivile && v.VisualObject.Name == element.Name).LastOrDefault();
                            if (model != null)
                                break;
                            else
                                return;
                        }
                    }
                }

                if (model == null)
                    return;
                // Erasing hides the visual and marks the model removed instead of taking it out of
                // the list or off the canvas.
                model.IsRemoved = true;
                model.VisualObject.Visibility = Visibility.Collapsed;
                int deleteOrder = -1;
                if (model.IsShowRect && model.ShowOrder != null)
                {
                    model.ShowOrder.Visibility = Visibility.Collapsed;
                    deleteOrder = model.Order;
                }

                // A copy tagged Delete is appended, so the list keeps a record of the erase after
                // the original entry.
                VisualObjectModel copyModel = model.CopyModel();
                copyModel.IsRemoved = true;
                copyModel.UserHistoryOperate = UserHistoryOperateEnum.Delete;
                UserPaintObjects.Add(copyModel);

                // Only a shape with a visible order label sets deleteOrder, and later labels are
                // then moved down by one. For example, erasing label 2 out of 1,2,3,4 turns 3 into
                // 2 and 4 into 3. The erased model and its copy are skipped because both are
                // marked removed.
                if (deleteOrder > 0)
                {
                    foreach (var item in UserPaintObjects)
                    {
                        if (item.IsShowRect && !item.IsRemoved && item.IsVisivile && item.Order > deleteOrder)
                        {
                            item.Order -= 1;
                            item.ShowOrder.Text = String.Format("{0}", item.Order);
                        }
                    }
                }

            }
        }


        /// <summary>
        /// Maps a drawing tool back onto the view model's toolbar flags. The Select case picks
        /// between the two MoHu flags by isClearBg, and the Path case sets the same four flags that
        /// a polygon double-click sets in ProcessPloygon.
        /// </summary>
        private void ReSetSelectOperate(UserDrawOpreateType userDrawOpreate)
        {
            switch (userDrawOpreate)
            {
                case UserDrawOpreateType.Select:
                    maskViewModel.IsOperateChecked = true;
                    maskViewModel.IsMoHuChecked = !isClearBg;
                    maskViewModel.IsMoHu2Checked = isClearBg;
                    maskViewModel.IsMoHu3Checked = false;
                    break;
                case UserDrawOpreateType.Text:
                    maskViewModel.IsTextChecked = true;
                    break;
                case UserDrawOpreateType.DrawFreeline:
                    maskViewModel.IsDrawChecked = true;
                    maskViewModel.IsDrawFreelineChecked = true;
                    break;
                case UserDrawOpreateType.DrawEllp:
                    maskViewModel.IsDrawEllpChecked = true;
                    maskViewModel.IsDrawChecked = true;
                    break;
                case UserDrawOpreateType.DrawLine:
                    maskViewModel.IsDrawLineChecked = true;
                    maskViewModel.IsDrawChecked = true;
                    break;
                case UserDrawOpreateType.DrawRect:
                    maskViewModel.IsDrawRectChecked = true;
                    maskViewModel.IsDrawChecked = true;
                    break;
                case UserDrawOpreateType.DrawArrow:
                    maskViewModel.IsDrawArrowChecked = true;
                    maskViewModel.IsDrawChecked = true;
                    break;
                case UserDrawOpreateType.DrawSpotLine:
                    maskViewModel.IsDrawSpotLineChecked = true;
                    maskViewModel.IsDrawChecked = true;
                    break;
                case UserDrawOpreateType.Rubber:
                    maskViewModel.IsRubberChecked = true;
                    break;
                case UserDrawOpreateType.Path:
                    maskViewModel.IsOperateChecked = true;
                    maskViewModel.IsMoHuChecked = false;
                    maskViewModel.IsMoHu2Checked = false;
                    maskViewModel.IsMoHu3Checked = true;
                    break;
                default:
                    break;
            }
        }

        private void MainCanvas_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The toolbar stays hidden unless the window is in show mode and the view model is not
            // a temporary one.
            if (!this.maskViewModel.IsShowMode||maskViewModel.IsTempModel)
            {
                toolBar.Visibility = Visibility.Hidden;
            }
            // A rectangle geometry covering the window becomes the base of the mask path.
            // UserClickLeftButton later subtracts the selection rectangle from it.
            this.oriRectGeometry = new RectangleGeometry();
            this.oriRectGeometry.Rect = new Rect(new Point(0, 0), new Point(this.ActualWidth, this.ActualHeight + 100d));
            this.mainPath.Data = oriRectGeometry;
            this.mainCanvas.ForceCursor = true;

            // The slider is set from the view model before SetDrawingAttributes runs.
            slider_LineWidth.Value = maskViewModel.LineWidth;
            SetDrawingAttributes();
        }

        #endregion

        #region rectangle draw

        /// <summary>
        /// While a selection rectangle is being dragged, each mouse move stretches it to the
        /// current position. The mask is redrawn as the window rectangle minus that rectangle,
        /// leaving a hole over the selected area. Nothing happens during a PDF drag, in show mode,
        /// or once the rectangle is complete.
        /// </summary>
        void UserClickLeftButton(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.Source != null)
            {
                String color = e.Source.GetType().Name;
            }
            if (this.IsUserDragPDFMove)
            {
                return;
            }
            if (maskViewModel.IsShowMode)
                return;

            if (!this.isDrawRectCompleted && this.isBeginSelectRect)
            {
                drawRectEndPoint = e.GetPosition(this.mainCanvas);
                if (drawRectEndPoint.X == 7d && drawRectEndPoint.Y == 7d)
                    return;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);

                // GeometryCombineMode.Exclude removes drawRect from oriRectGeometry. Because
                // oriRectGeometry itself is never changed, each move starts again from the full
                // rectangle.
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                this.RefreshTooBarPosion(drawRectEndPoint);
            }
        }



        #endregion

        /// <summary>
        /// Returns true when the click was used for polygon editing, so the caller can stop further
        /// processing.
        /// </summary>
        private Boolean ProcessPloygon(MouseButtonEventArgs e)
        {
            // On a double-click, an open point-drawing session that already has data is finished
            // and rebuilt. Otherwise a double-click on a named Path whose model is visible and not
            // removed starts vertex editing of that shape.
            if (e.ClickCount >= 2)
            {
                if (mainCanvas.IsDrawNewPoint && mainCanvas.DataModels.Count > 0)
                {
                    mainCanvas.IsDrawNewPoint = false;
                    ReStorePath();
                }
                else if (e.OriginalSource is Path)
                {
                    FrameworkElement element = e.OriginalSource as FrameworkElement;
                    if (element == null || String.IsNullOrEmpty(element.Name))
                        return false;

                    var model = UserPaintObjects.Where(m => m.IsVisivile && m.VisualObject != null && !m.IsRemoved && m.VisualObject.Name == element.Name).FirstOrDefault();
                    if (model == null)
                        return false;
                    
                    maskViewModel.IsOperateChecked = true;
                    maskViewModel.IsMoHuChecked = false;
                    maskViewModel.IsMoHu2Checked = false;
                    maskViewModel.IsMoHu3Checked = true;
                    // Any canvas selection is cleared, and a polygon already being edited is
                    // committed first, so only one shape shows vertex controls when
                    // ShowAsPointControl adds its own DataModel.
                    mainCanvas.Select(null, null);
                    if (mainCanvas.DataModels != null && mainCanvas.DataModels.Count > 0)
                    {
                        ReStorePath();
                    }
                    this.ShowAsPointControl(model);

                }
                e.Handled = true;
                return true;
            }

            // On a single click while a polygon is being edited and no new points are being drawn,
            // only the vertex controls of the first DataModel are hit-tested. A click on none of
            // them commits the edit, and the click is reported as handled in either case.
            if (mainCanvas.DataModels.Count > 0 && !mainCanvas.IsDrawNewPoint)
            {

                Point clickPoint = PointToScreen(e.GetPosition(this));
                Boolean canReStorePath = true;
                foreach (var item in mainCanvas.DataModels[0].PointControls)
                {
                    var i = item.PointFromScreen(clickPoint);
                    var control = item.InputHitTest(i);
                    if (control is FrameworkElement)
                    {
                        canReStorePath = false;
                        break;
                    }
                }

                if (canReStorePath)
                {
                    ReStorePath();
                }
                return true;
            }
            return false;
        }

        private void ShowAsPointControl(VisualObjectModel model)
        {
            // PolygonLocker is shared with ReStorePath, so building and committing vertex controls
            // cannot interleave.
            lock (PolygonLocker)
            {
                if (model == null)
                    return;
                // Only shapes that are, or were first drawn as, polygon Paths can be edited by
                // vertex.
                if (model.UserOperate != UserDrawOpreateType.Path && model.OriUserOperate != UserDrawOpreateType.Path)
                {
                    return;
                }

                // The stored path data holds points relative to the shape's own InkCanvas
                // Left/Top. The offset read below turns them back into canvas coordinates.
                List<Point> points = mainCanvas.GetPointsFromString(model.PathGeometryData);

                DataModel dataModel = new DataModel();
                dataModel.ID = model.ID;
                dataModel.Name = model.VisualObject.Name;

                // The shape and its order label leave the canvas for the length of the edit;
                // AddIrregularPolygon adds them back. Ink editing is switched off so that dragging
                // a vertex does not draw strokes.
                mainCanvas.Children.Remove(model.ShowOrder);
                mainCanvas.Children.Remove(model.VisualObject);

                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                mainCanvas.CurrentId = model.ID;
                double left = (double)model.VisualObject.GetValue(InkCanvas.LeftProperty);
                double top = (double)model.VisualObject.GetValue(InkCanvas.TopProperty);

                foreach (Point p in points)
                {
                    DragPointControl dragPoint = new DragPointControl();

                    // Saved page data is matched to a point by exact coordinate equality.
                    // PagePoint is stored in screen coordinates in AddIrregularPolygon, so each
                    // shape-relative point is converted to screen coordinates before matching.
                    Point screenPoint = mainCanvas.PointToScreen(new Point(p.X + left, p.Y + top));
                    PolygonPointModel controlModel = model.PagePoint.Where(a => a.PointX == screenPoint.X && a.PointY == screenPoint.Y).FirstOrDefault();
                    if (controlModel != null)
                    {
                        dragPoint.IsPagePointHasValue = controlModel.IsPagePointHasValue;
                        dragPoint.PagePointX = controlModel.PagePointX;
                        dragPoint.PagePointY = controlModel.PagePointY;
                        dragPoint.CurrentPageIndex = controlModel.CurrentPageIndex;
                    }

                    DragControlDragBehavior dragBehavior = new DragControlDragBehavior();
                    Interaction.GetBehaviors(dragPoint).Add(dragBehavior);

                    // Each handle is 10x10 and is placed 5 units up and left of its vertex, so
                    // that it sits centred on it. A vertex at (200,120) gets Left 195 and Top 115.
                    dragPoint.Height = 10d;
                    dragPoint.Width = 10d;
                    dragPoint.ControlPoint = new Point(p.X + left, p.Y + top);
                    dragPoint.SetValue(InkCanvas.LeftProperty, dragPoint.ControlPoint.X - 5d);
                    dragPoint.SetValue(InkCanvas.TopProperty, dragPoint.ControlPoint.Y - 5d);

                    dragPoint.ID = model.ID;
                    mainCanvas.Children.Add(dragPoint);
                    dataModel.PointControls.Add(dragPoint);
                }

                // The DataModel keeps the ID and name of the original shape, which lets
                // AddIrregularPolygon find the same model and Path again when the edit is
                // committed.
                mainCanvas.DataModels.Add(dataModel);
                mainCanvas.InvalidateVisual();
                UserOperate = SELMELIO.Enums.UserDrawOpreateType.None;
            }
        }

        /// <summary>
        /// Commits every polygon under edit and then resets the shared editing state: the DataModel
        /// list, the canvas's current ID, the drawing tool and the new-point flag. An empty
        /// DataModels list leaves everything untouched.
        /// </summary>
        private void ReStorePath()
        {
            lock (PolygonLocker)
            {
                if (mainCanvas.DataModels.Count <= 0)
                    return;

                foreach (DataModel dataModel in mainCanvas.DataModels)
                {
                    AddIrregularPolygon(dataModel);
                }

                mainCanvas.DataModels.Clear();
                mainCanvas.CurrentId = "";
                dataModel = null;
                mainCanvas.InvalidateVisual();
                UserOperate = SELMELIO.Enums.UserDrawOpreateType.None;
                mainCanvas.IsDrawNewPoint = false;
            }
        }

        /// <summary>
        /// Rebuilds a polygon Path from the positions of a DataModel's vertex controls and stores
        /// its bounding box, per-vertex page data and serialized geometry on the matching model.
        /// </summary>
        private void AddIrregularPolygon(DataModel dataModel)
        {
            if (dataModel == null)
            {
                return;
            }
            // An existing visible, numbered model with the same name is reused. Otherwise a new
            // model and Path are created and wired up.
            VisualObjectModel currentModel = UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == dataModel.Name && m.IsVisivile && !m.IsRemoved && m.IsShowRect).LastOrDefault();
            Path rectangleBlock = null;
            if (currentModel == null)
            {
                // A new shape is numbered by the count of visible numbered shapes, plus one when
                // isClearBg is false. With 3 such shapes and isClearBg false, the new order is 4.
                int maxOrder = UserPaintObjects.Where(v => v.IsShowRect && v.IsVisivile && !v.IsRemoved).Count();
                if (!isClearBg)
                {
                    maxOrder += 1;
                }
                currentModel = new VisualObjectModel();
                rectangleBlock = new Path();
                rectangleBlock.Name = dataModel.Name;
                currentModel.ID = dataModel.ID;
                UserPaintObjects.Add(currentModel);

                currentModel.Order = maxOrder;

                currentModel.UserOperate = SELMELIO.Enums.UserDrawOpreateType.Path;
                currentModel.UserHistoryOperate = UserHistoryOperateEnum.None;

                currentModel.Brush = maskViewModel.SelectedColor;
                currentModel.LineWidth = maskViewModel.LineWidth;
                rectangleBlock.MouseEnter += new MouseEventHandler(this.RectangleBlock_MouseEnter);
                rectangleBlock.MouseLeftButtonDown += new MouseButtonEventHandler(this.VisualObject_MouseLeftButtonDown);
                rectangleBlock.MouseLeave += new MouseEventHandler(VisualObject_MouseLeave);

                currentModel.VisualObject = rectangleBlock;

                this.AddDragAction(rectangleBlock);
            }
            else
            {
                rectangleBlock = currentModel.VisualObject as Path;
            }


            double minLeft = 0d, minTop, maxTop, maxLeft;
            // The bounding box comes from the vertex positions, so at least one point control is
            // needed; Min and Max throw InvalidOperationException on an empty sequence. For
            // vertices (100,50), (160,80) and (120,140) the result is Start (100,50), End
            // (160,140), Width 60 and Height 90.
            minLeft = dataModel.PointControls.Min(p => p.ControlPoint.X);
            minTop = dataModel.PointControls.Min(p => p.ControlPoint.Y);
            maxTop = dataModel.PointControls.Max(p => p.ControlPoint.Y);
            maxLeft = dataModel.PointControls.Max(p => p.ControlPoint.X);

            currentModel.Start = new Point(minLeft, minTop);
            currentModel.End = new Point(maxLeft, maxTop);


            rectangleBlock.Opacity = 0.7;
            rectangleBlock.Fill = currentModel.Brush;
            rectangleBlock.StrokeThickness = currentModel.LineWidth;
            rectangleBlock.Stroke = currentModel.Brush;
            rectangleBlock.Width = Math.Abs(maxLeft - minLeft);
            rectangleBlock.Height = Math.Abs(maxTop - minTop);

            if (!mainCanvas.Children.Contains(rectangleBlock))
            {
                mainCanvas.Children.Add(rectangleBlock);
            }
            // The Path is placed at the top-left of the bounding box, and its geometry is built
            // from points relative to that corner.
            rectangleBlock.SetValue(InkCanvas.TopProperty, currentModel.Start.Y);
            rectangleBlock.SetValue(InkCanvas.LeftProperty, currentModel.Start.X);

            List<Point> actualPoints = new List<Point>();
            currentModel.PagePoint = new List<PolygonPointModel>();
            Point clickPoint = new Point();
            foreach (DragPointControl t in dataModel.PointControls)
            {
                // Using the example above, the relative points are (0,0), (60,30) and (20,90).
                // Each vertex control is removed from the canvas as it is read.
                actualPoints.Add(new Point(t.ControlPoint.X - minLeft, t.ControlPoint.Y - minTop));
                mainCanvas.Children.Remove(t);

                PolygonPointModel pointModel = new PolygonPointModel();
                pointModel.CurrentPageIndex = t.CurrentPageIndex;
                pointModel.IsPagePointHasValue = t.IsPagePointHasValue;
                pointModel.PagePointX = t.PagePointX;
                pointModel.PagePointY = t.PagePointY;
                // The vertex is stored in screen coordinates, which is the form ShowAsPointControl
                // matches against when the shape is edited again. PagePoint is rebuilt from
                // scratch on every commit.
                clickPoint = mainCanvas.PointToScreen(t.ControlPoint);
                pointModel.PointX = clickPoint.X;
                pointModel.PointY = clickPoint.Y;
                currentModel.PagePoint.Add(pointModel);
            }

            mainCanvas.InvalidateVisual();
            var pa = mainCanvas.GetPathFromPoints(actualPoints);

            rectangleBlock.Data = pa;

            if (currentModel.IsShowRect)
            {
                TextBlock txtOrder = null;
                if (currentModel.ShowOrder == null)
                {
                    txtOrder = new TextBlock() { MinWidth = 20, Background = new SolidColorBrush(Colors.Red), FontWeight = FontWeight.FromOpenTypeWeight(2), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, TextAlignment = System.Windows.TextAlignment.Center, FontSize = this.FontSize };
                    currentModel.ShowOrder = txtOrder;
                }
                else
                {
                    txtOrder = currentModel.ShowOrder;
                }
                if (!mainCanvas.Children.Contains(txtOrder))
                {
                    mainCanvas.Children.Add(txtOrder);
                }
                txtOrder.Visibility = System.Windows.Visibility.Visible;
                txtOrder.Text = String.Format("{0}", currentModel.Order);
                // The order label sits one unit below and to the right of the first vertex rather
                // than at the bounding-box corner.
                txtOrder.SetValue(InkCanvas.TopProperty, dataModel.PointControls[0].ControlPoint.Y + 1);
                txtOrder.SetValue(InkCanvas.LeftProperty, dataModel.PointControls[0].ControlPoint.X + 1);
                txtOrder.Opacity = 0.9;
            }

            // The geometry is serialized back into PathGeometryData, which is what
            // ShowAsPointControl parses to build the vertex controls for the next edit.
            currentModel.PathGeometryData = mainCanvas.GetPathString((PathGeometry)rectangleBlock.Data);
            currentModel.IsPagePointHasValue = false;

        }

    }
}

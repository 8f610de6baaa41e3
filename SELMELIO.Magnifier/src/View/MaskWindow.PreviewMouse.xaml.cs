/*
 * Mouse handling for a screen mask that lets the user drag out a selection rectangle and then draw
 * shapes, lines, arrows, text and polygon points inside it. A left press starts one of three
 * things: a selection rectangle, a polygon vertex or an eraser record. A move stretches the object
 * being drawn, or updates the polygon preview line. Release finishes that work: it drops tiny
 * shapes, clamps the selection to the PDF corner points, cuts the selection out of the mask and
 * places the canvas and toolbar. The handlers share state through visualObjectModel,
 * UserPaintObjects, isBeginSelectRect, isDrawRectCompleted and the two drawRect points, and each
 * handler returns at once in show mode. Resizechildren rebuilds the drawn objects from their
 * stored points once the canvas has changed.
 */
#region Imports
using DragControlDragBehavior = SELMELIO.SpotLightLib.SpotLight.Behaviors.DragControlDragBehavior;
using ZenlaNix.SpotLight.UserControls;
using SELMELIO.Enums;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Windows.View;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Point = System.Windows.Point;
using System.Windows.Interactivity;
using System.Windows.Ink;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using Matrix = System.Windows.Media.Matrix;
using MessageBox = System.Windows.MessageBox;
using Size = System.Windows.Size;
using Timer = System.Timers.Timer;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using Path = System.Windows.Shapes.Path;

#endregion

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// Interaction logic for MaskWindow.xaml
    /// </summary>
    public partial class MaskWindow : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        #region Private Methods
        /// <summary>
        /// Rebuilds each drawn object from its stored Start and End points; the work is queued on
        /// the canvas dispatcher at Render priority rather than run inline. Start and End are read
        /// as screen coordinates and written back as canvas coordinates, so each call converts
        /// every matching model exactly once.
        /// </summary>
        public void Resizechildren()
        {
            // Declared outside the queued callback and captured by it; they hold the size of the
            // last non-Path model handled.
            double width = 0;
            double height = 0;
            mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {

                int orderNumber = 0;
                foreach (VisualObjectModel model in UserPaintObjects)
                {
                    // Erasers, PPT erasers, ink strokes, polygons, removed models and hidden
                    // models are left untouched; only shapes, lines, arrows and text built from
                    // two points are rebuilt.
                    if (!model.IsRemoved && model.IsVisivile && model.UserOperate != UserDrawOpreateType.Eraser && model.UserOperate != UserDrawOpreateType.PPTEraser && !model.IsStroke && model.UserOperate != UserDrawOpreateType.Polygon && model.OriUserOperate != UserDrawOpreateType.Polygon)
                    {
                        model.Start = mainCanvas.PointFromScreen(model.Start);
                        model.End = mainCanvas.PointFromScreen(model.End);
                        // Line-like objects are not resized in place: the old Path leaves the
                        // canvas and a new one takes its place and its Name, so lookups by Name
                        // still find it.
                        if (model.VisualObject is System.Windows.Shapes.Path)
                        {
                            mainCanvas.Children.Remove(model.VisualObject);
                            System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
                            path.ClipToBounds = true;
                            path.Width = 1;
                            path.Height = 1;
                            // Dash pattern 2,3 is in multiples of the stroke thickness, so a
                            // LineWidth of 4 gives 8-unit dashes with 12-unit gaps.
                            if (model.UserOperate == UserDrawOpreateType.DashLine)
                            {
                                path.StrokeThickness = model.LineWidth;
                                path.StrokeDashArray = new DoubleCollection() { 2, 3 };
                                path.StrokeDashCap = PenLineCap.Triangle;
                                path.StrokeEndLineCap = PenLineCap.Square;
                                path.StrokeStartLineCap = PenLineCap.Round;
                            }
                            else if (model.UserOperate == UserDrawOpreateType.Line)
                            {
                                path.StrokeThickness = model.LineWidth;
                            }

                            // The new Path does not inherit the old element's handlers, so hover,
                            // click, leave and drag behaviour are attached again here.
                            path.MouseEnter += RectangleBlock_MouseEnter;
                            path.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
                            path.MouseLeave += VisualObject_MouseLeave;
                            AddDragAction(path);
                            path.Fill = model.Brush;
                            path.Stroke = model.Brush;
                            path.IsManipulationEnabled = true;
                            path.Name = model.VisualObject.Name;
                            mainCanvas.Children.Add(path);
                            // Each line Path covers the whole canvas from its origin, so the Start
                            // and End points, now in canvas coordinates, can be used directly as
                            // geometry coordinates.
                            path.SetValue(InkCanvas.TopProperty, (double)0);
                            path.SetValue(InkCanvas.LeftProperty, (double)0);
                            path.Width = mainCanvas.Width;
                            path.Height = mainCanvas.Height;
                            if (model.UserOperate == UserDrawOpreateType.Arrow)
                            {
                                // 15.0 / 180.0 * π converts 15 degrees to radians, about 0.2618,
                                // for the arrow head; 20 is passed as the second head argument.
                                path.Data = DrawArrow(model.Start, model.End, 15.0 / 180.0 * System.Math.PI, 20);
                            }
                            else
                            {
                                path.Data = DrawLine(model.Start, model.End, model.UserOperate == UserDrawOpreateType.DashLine);
                            }
                            model.VisualObject = path;
                        }
                        else
                        {
                            var left = (double)model.VisualObject.GetValue(InkCanvas.LeftProperty);
                            var top = (double)model.VisualObject.GetValue(InkCanvas.TopProperty);
                            // New size comes from the stored corner points; for example Start
                            // (40,30) and End (190,130) give 150 by 100.
                            width = Math.Abs(model.End.X - model.Start.X);
                            height = Math.Abs(model.End.Y - model.Start.Y);
                            // scale is a field, not a local, so the ratio of new to old width
                            // stays visible to other members after this loop; an old width of 0
                            // makes it infinite or NaN.
                            scale = width / model.VisualObject.Width;
                            if (model.UserOperate == UserDrawOpreateType.Text)
                            {
                                TextBox textBlock = model.VisualObject as TextBox;
                                if (textBlock != null)
                                {
                                    // Font grows with the box width: FontSize 20 with old width
                                    // 100 and new width 150 gives scale 1.5 and size 30; any
                                    // result below 12 is raised to 12.
                                    double textSize = textBlock.FontSize * scale;
                                    if (!(double.IsNaN(textSize)) && !(double.IsInfinity(textSize)))
                                    {
                                        textSize = textSize < 12 ? 12 : textSize;
                                        textBlock.FontSize = textSize;
                                    }
                                    else
                                    {
                                        // When the scaled size is not a finite number, the view
                                        // model's font size is used unscaled instead, with the same
                                        // floor of 12.
                                        textSize = maskViewModel.FontSize;
                                        textSize = textSize < 12 ? 12 : textSize;
                                        textBlock.FontSize = textSize;
                                    }
                                    // Limits the text box to the room between its start point and
                                    // the canvas's right and bottom edges, so Start X 300 on an
                                    // 800-wide canvas allows at most 500.
                                    textBlock.MaxWidth = Math.Abs(mainCanvas.ActualWidth - model.Start.X);
                                    textBlock.MaxHeight = Math.Abs(mainCanvas.ActualHeight - model.Start.Y);
                                    // Stores the final size back on the model so the next rebuild
                                    // scales from the current value.
                                    model.TextSize = textBlock.FontSize;
                                }
                            }
                            model.VisualObject.Height = height;
                            model.VisualObject.Width = width;
                            model.VisualObject.SetValue(InkCanvas.TopProperty, model.Start.Y);
                            model.VisualObject.SetValue(InkCanvas.LeftProperty, model.Start.X);
                            // Re-read after being set, so left and top now equal Start.X and
                            // Start.Y and the order badge can be placed from them.
                            left = (double)model.VisualObject.GetValue(InkCanvas.LeftProperty);
                            top = (double)model.VisualObject.GetValue(InkCanvas.TopProperty);
                            // Models with IsShowRect and a real Order (not -1) get a numbered red
                            // badge; an old badge is taken off the canvas first so repeated calls
                            // leave only one.
                            if (model.IsShowRect && model.Order != -1 && model.IsVisivile)
                            {
                                if (model.ShowOrder != null)
                                {
                                    mainCanvas.Children.Remove(model.ShowOrder);
                                }
                                // orderNumber counts the badges made in this pass, but the badge
                                // text shows model.Order.
                                orderNumber++;
                                TextBlock orderText = new TextBlock();
                                orderText.MinWidth = 20;
                                orderText.Background = new SolidColorBrush(Colors.Red);
                                orderText.FontWeight = System.Windows.FontWeight.FromOpenTypeWeight(2);
                                orderText.VerticalAlignment = VerticalAlignment.Center;
                                orderText.HorizontalAlignment = HorizontalAlignment.Center;
                                orderText.TextAlignment = TextAlignment.Center;
                                orderText.FontSize = FontSize;
                                orderText.Text = string.Format("{0}", model.Order);
                                model.ShowOrder = orderText;
                                mainCanvas.Children.Add(orderText);
                                // The badge sits one unit inside the object's top-left corner; a
                                // model at (40,30) gets its badge at (41,31).
                                orderText.SetValue(InkCanvas.TopProperty, top + 1);
                                orderText.SetValue(InkCanvas.LeftProperty, left + 1);
                                orderText.Opacity = .9;
                            }
                        }
                    }
                }
                // Queued from inside the first callback, so coverUc is hidden only after every
                // model above has been rebuilt.
                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    coverUc.Visibility = Visibility.Hidden;
                }), System.Windows.Threading.DispatcherPriority.Render);
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Finishes on release whatever the press and moves began: a drawn object, the selection
        /// rectangle, or a drag-resize of the selection.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {
            // Set by the press handler when the ink canvas was hit; cleared on every release,
            // including in show mode.
            isClickInInkCanvas = false;
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            if (visualObjectModel != null)
            {
                var lastModel = UserPaintObjects.LastOrDefault();
                // Only the newest model is checked, and only when it is the one being drawn now;
                // older models are never removed here.
                if (lastModel != null && lastModel.ID == visualObjectModel.ID)
                {
                    if (lastModel.VisualObject != null && lastModel.UserOperate != UserDrawOpreateType.Text)
                    {
                        // Anything under 4 square units counts as a stray click and is removed
                        // with its badge: 1 by 3 (area 3) goes, 2 by 2 (area 4) stays.
                        if (lastModel.VisualObject.Width * lastModel.VisualObject.Height < 4)
                        {
                            mainCanvas.Children.Remove(lastModel.VisualObject);
                            if (lastModel.ShowOrder != null)
                            {
                                mainCanvas.Children.Remove(lastModel.ShowOrder);
                            }
                            UserPaintObjects.Remove(lastModel);
                        }
                        else
                        {
                            // Objects of a usable size receive their hover and click handlers only
                            // now, once drawing has finished.
                            lastModel.VisualObject.MouseEnter += RectangleBlock_MouseEnter;
                            lastModel.VisualObject.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
                            lastModel.VisualObject.MouseLeave += VisualObject_MouseLeave;
                        }
                    }
                    else if (lastModel.VisualObject != null && lastModel.UserOperate == UserDrawOpreateType.Text)
                    {
                        // For text, the release point is hit-tested against each canvas child to
                        // see whether it landed on a text box already on the canvas.
                        foreach (FrameworkElement item in mainCanvas.Children)
                        {
                            // The release point goes from canvas coordinates to screen coordinates
                            // and then into the child's own space, as InputHitTest needs.
                            var point = item.PointFromScreen(mainCanvas.PointToScreen(e.GetPosition(mainCanvas)));
                            FrameworkElement hitItem = item.InputHitTest(point) as FrameworkElement;
                            // Hit testing returns an inner part of the text box; its type name is
                            // matched case-insensitively against "textbox".
                            if (hitItem != null && hitItem.GetType().Name.StartsWith("textbox", StringComparison.OrdinalIgnoreCase))
                            {
                                // Walks up five visual parents from the hit element to reach the
                                // owning TextBox, which depends on the TextBox template being that
                                // many levels deep; any other depth fails the type check below.
                                DependencyObject hitTextBoxControlTemplateRoot = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(hitItem)))));
                                if (hitTextBoxControlTemplateRoot is TextBox)
                                {
                                    TextBox textBox = hitTextBoxControlTemplateRoot as TextBox;
                                    if (textBox != null && !string.IsNullOrEmpty(textBox.Name))
                                    {
                                        // Matches by element Name against visible models; the last
                                        // match is used when several share a Name.
                                        var vobject = UserPaintObjects.Where(v => v.VisualObject != null && v.IsVisivile && v.VisualObject.Name == textBox.Name).LastOrDefault();
                                        if (vobject != null)
                                        {
                                            // When the release lands on existing text, the text
                                            // object just created is taken off both the canvas and
                                            // UserPaintObjects, leaving only the existing one.
                                            mainCanvas.Children.Remove(visualObjectModel.VisualObject);
                                            UserPaintObjects.Remove(visualObjectModel);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                visualObjectModel = null;
            }
            // Runs once per selection: the flags flip here so later releases skip this block until
            // a new selection begins.
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                isDrawRectCompleted = true;
                isBeginSelectRect = false;
                // Normalises the two corners whatever direction was dragged: start (200,150) and
                // end (50,300) become top-left (50,150) and bottom-right (200,300).
                Point leftTopPoint = new Point(Math.Min(drawRectStartPoint.X, drawRectEndPoint.X), Math.Min(drawRectEndPoint.Y, drawRectStartPoint.Y));
                Point rightBottomPoint = new Point(Math.Max(drawRectStartPoint.X, drawRectEndPoint.X), Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y));
                drawRectStartPoint = leftTopPoint;
                drawRectEndPoint = rightBottomPoint;

                //处理边界值
                Point mainCanvasLeftTopPoint = mainCanvas.PointToScreen(drawRectStartPoint);
                // Clamping is done in screen coordinates because the PDF corner points are
                // compared as screen positions; the canvas has not moved yet, so both conversions
                // use its current placement.
                Point mainCanvasRightBottomPoint = mainCanvas.PointToScreen(drawRectEndPoint);
                // The size before clamping is kept so a rectangle squeezed to zero width or height
                // can be widened again below.
                var originalWidth = Math.Abs(mainCanvasLeftTopPoint.X - mainCanvasRightBottomPoint.X);
                var originalHeight = Math.Abs(mainCanvasLeftTopPoint.Y - mainCanvasRightBottomPoint.Y);
                // Each corner is clamped on both axes to lie between PDFLeftScreenCornerPoint and
                // PDFRightScreenCornerPoint.
                if (mainCanvasLeftTopPoint.X < PDFLeftScreenCornerPoint.X)
                {
                    mainCanvasLeftTopPoint.X = PDFLeftScreenCornerPoint.X;
                }

                if (mainCanvasLeftTopPoint.Y < PDFLeftScreenCornerPoint.Y)
                {
                    mainCanvasLeftTopPoint.Y = PDFLeftScreenCornerPoint.Y;
                }

                if (mainCanvasLeftTopPoint.X > PDFRightScreenCornerPoint.X)
                {
                    mainCanvasLeftTopPoint.X = PDFRightScreenCornerPoint.X;
                }

                if (mainCanvasLeftTopPoint.Y > PDFRightScreenCornerPoint.Y)
                {
                    mainCanvasLeftTopPoint.Y = PDFRightScreenCornerPoint.Y;
                }

                if (mainCanvasRightBottomPoint.X > PDFRightScreenCornerPoint.X)
                {
                    mainCanvasRightBottomPoint.X = PDFRightScreenCornerPoint.X;
                }

                if (mainCanvasRightBottomPoint.Y > PDFRightScreenCornerPoint.Y)
                {
                    mainCanvasRightBottomPoint.Y = PDFRightScreenCornerPoint.Y;
                }

                if (mainCanvasRightBottomPoint.X < PDFLeftScreenCornerPoint.X)
                {
                    mainCanvasRightBottomPoint.X = PDFLeftScreenCornerPoint.X;
                }

                if (mainCanvasRightBottomPoint.Y < PDFLeftScreenCornerPoint.Y)
                {
                    mainCanvasRightBottomPoint.Y = PDFLeftScreenCornerPoint.Y;
                }

                // A rectangle wholly left of the area collapses to zero width at the left edge;
                // the right side is then pushed out by the original width. With the edge at 100
                // and width 60, it spans 100 to 160.
                if (mainCanvasRightBottomPoint.X == mainCanvasLeftTopPoint.X && mainCanvasRightBottomPoint.X <= PDFLeftScreenCornerPoint.X)
                {
                    mainCanvasRightBottomPoint.X = mainCanvasRightBottomPoint.X + originalWidth;
                }
                else if (mainCanvasRightBottomPoint.X == mainCanvasLeftTopPoint.X && mainCanvasLeftTopPoint.X >= PDFRightScreenCornerPoint.X)
                {
                    mainCanvasLeftTopPoint.X = mainCanvasLeftTopPoint.X - originalWidth;
                }

                // For zero height, the top is moved up by the original height when it sits at or
                // below the lower bound; otherwise the bottom is moved down by that height when it
                // is at or above it.
                if (mainCanvasRightBottomPoint.Y == mainCanvasLeftTopPoint.Y && mainCanvasLeftTopPoint.Y >= PDFRightScreenCornerPoint.Y)
                {
                    mainCanvasLeftTopPoint.Y = mainCanvasLeftTopPoint.Y - originalHeight;
                }
                else if (mainCanvasRightBottomPoint.Y == mainCanvasLeftTopPoint.Y && mainCanvasRightBottomPoint.Y <= PDFRightScreenCornerPoint.Y)
                {
                    mainCanvasRightBottomPoint.Y = mainCanvasRightBottomPoint.Y + originalHeight;
                }

                drawRectStartPoint = mainCanvas.PointFromScreen(mainCanvasLeftTopPoint);
                drawRectEndPoint = mainCanvas.PointFromScreen(mainCanvasRightBottomPoint);
                // Enforces a minimum size of one unit: a width of 0.4 or a height of 0 moves the
                // end point out by 1 on both axes.
                var vector2 = drawRectEndPoint - drawRectStartPoint;
                if (vector2.X < 1 || vector2.Y < 1)
                {
                    drawRectEndPoint = new Point(drawRectEndPoint.X + 1, drawRectEndPoint.Y + 1);
                }

                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                // The mask path becomes oriRectGeometry with the selection cut out, so the dark
                // fill covers everything except the selected area.
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);
                toolBar.Visibility = Visibility.Visible;

                // The drawing canvas is moved onto the selection and sized to match, so later
                // canvas coordinates start at the selection's top-left corner.
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                mainCanvas.Visibility = Visibility.Visible;
                // Passing false here, against true after a drag-resize, tells the helper whether
                // the handles are being created for a new selection or updated.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, false);
                mainPath.Fill = (Resources["pathBGDark"] as SolidColorBrush);
                // Outside temporary mode, the scale button's handler runs at once with this event,
                // and IsNeedScalPDF is set first so that handler can read it.
                if (!maskViewModel.IsTempModel)
                {
                    IsNeedScalPDF = true;
                    btn_Scale_Click(this, e);
                }
            }

            if (isUserDragResize)
            {
                //为了兼容以前的托动缩放文字大小的功能，不能一松开手就缩放了。
                IsPagePointHasValue = false;
                // Clears the resize flag so later releases skip this block until another
                // drag-resize starts.
                isUserDragResize = false;

                ShowOrHidePointControl(Visibility.Visible);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.Visibility = Visibility.Visible;
                // The handles and toolbar are put back at the corners as they stand after the
                // drag.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
            }


        }


        /// <summary>
        /// While the button is held, stretches the object being drawn between its start point and
        /// the pointer; during polygon entry it only moves the preview point.
        /// </summary>
        private void MaskWindow_PreviewMouseMove1(object sender, MouseEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            Point mp = e.GetPosition(mainCanvas);
            // Polygon entry: the canvas draws a preview line to MouseMovePoint, so storing the
            // point and invalidating the canvas is all this needs.
            if (mainCanvas.IsDrawNewPoint && UserOperate == UserDrawOpreateType.Polygon)
            {
                mainCanvas.MouseMovePoint = mp;
                mainCanvas.InvalidateVisual();
                return;
            }

            if (visualObjectModel != null)
            {
                Point startPoint = visualObjectModel.Start;
                Point p = e.GetPosition(rootCanvas);
                // Drawing is limited to the rectangle between the root canvas origin and the
                // selection's bottom-right point; the X bound includes the edge and the Y bound
                // does not.
                if (p.X >= 0 && p.X <= drawRectEndPoint.X && p.Y >= 0 && p.Y < drawRectEndPoint.Y)
                {
                    // Only while the left button is down and the ink canvas is not in an editing
                    // mode; in any other state inside the area, tracking of the current object
                    // stops.
                    if (e.LeftButton == MouseButtonState.Pressed && mainCanvas.EditingMode == InkCanvasEditingMode.None)
                    {
                        if (visualObjectModel == null)
                        {
                            visualObjectModel = UserPaintObjects.LastOrDefault();
                        }

                        if (visualObjectModel == null || visualObjectModel.VisualObject == null)
                        {
                            return;
                        }
                        var left = (double)visualObjectModel.VisualObject.GetValue(InkCanvas.LeftProperty);
                        var top = (double)visualObjectModel.VisualObject.GetValue(InkCanvas.TopProperty);
                        visualObjectModel.End = mp;
                        visualObjectModel.End = mp;

                        if (visualObjectModel != null && visualObjectModel.VisualObject != null)
                        {
                            // Box from start point to pointer in any direction: start (100,80) and
                            // pointer (60,120) give 40 by 40 placed at left 60, top 80.
                            visualObjectModel.VisualObject.Width = Math.Abs(startPoint.X - mp.X);
                            visualObjectModel.VisualObject.Height = Math.Abs(startPoint.Y - mp.Y);
                            visualObjectModel.VisualObject.SetValue(InkCanvas.TopProperty, startPoint.Y > mp.Y ? mp.Y : startPoint.Y);
                            visualObjectModel.VisualObject.SetValue(InkCanvas.LeftProperty, startPoint.X > mp.X ? mp.X : startPoint.X);
                            left = (double)visualObjectModel.VisualObject.GetValue(InkCanvas.LeftProperty);
                            top = (double)visualObjectModel.VisualObject.GetValue(InkCanvas.TopProperty);
                            if (visualObjectModel.VisualObject is Path)
                            {
                                Console.WriteLine(string.Format("move left:{0} top:{1}", left, top));
                                Path pathObj = visualObjectModel.VisualObject as Path;
                                if (pathObj == null)
                                {
                                    return;
                                }
                                pathObj.Width = Math.Abs(visualObjectModel.Start.X - visualObjectModel.End.X);
                                pathObj.Height = Math.Abs(visualObjectModel.Start.Y - visualObjectModel.End.Y);
                                left = visualObjectModel.Start.X > visualObjectModel.End.X ? visualObjectModel.End.X : visualObjectModel.Start.X;
                                // Line Paths get a 15-unit margin on each side so arrow heads and
                                // line caps are not clipped: a 40-wide span at left 60 becomes 70
                                // wide at left 45.
                                pathObj.Width += 30;
                                left -= 15;
                                top = visualObjectModel.Start.Y > visualObjectModel.End.Y ? visualObjectModel.End.Y : visualObjectModel.Start.Y;
                                pathObj.Height += 30;
                                top -= 15;
                                pathObj.SetValue(InkCanvas.TopProperty, top);
                                pathObj.SetValue(InkCanvas.LeftProperty, left);
                                Console.WriteLine(string.Format("move after left:{0} top:{1}", left, top));
                                if (visualObjectModel.UserOperate == UserDrawOpreateType.Arrow)
                                {
                                    // End points are translated from canvas coordinates into the
                                    // Path's own space because this Path is offset rather than
                                    // placed at the canvas origin.
                                    pathObj.Data = DrawArrow(mainCanvas.TranslatePoint(visualObjectModel.Start, pathObj), mainCanvas.TranslatePoint(visualObjectModel.End, pathObj), 15.0 / 180.0 * System.Math.PI, 20);
                                }
                                else
                                {
                                    pathObj.Data = DrawLine(mainCanvas.TranslatePoint(visualObjectModel.Start, pathObj), mainCanvas.TranslatePoint(visualObjectModel.End, pathObj), visualObjectModel.UserOperate == UserDrawOpreateType.DashLine);
                                }
                            }
                            else
                            {
                                visualObjectModel.VisualObject.SetValue(InkCanvas.TopProperty, startPoint.Y > mp.Y ? mp.Y : startPoint.Y);
                                visualObjectModel.VisualObject.SetValue(InkCanvas.LeftProperty, startPoint.X > mp.X ? mp.X : startPoint.X);
                            }
                            if (visualObjectModel.ShowOrder != null)
                            {
                                // The order badge moves with the object and keeps its one-unit
                                // inset from the top-left corner.
                                visualObjectModel.ShowOrder.SetValue(InkCanvas.TopProperty, (startPoint.Y > mp.Y ? mp.Y : startPoint.Y) + 1);
                                visualObjectModel.ShowOrder.SetValue(InkCanvas.LeftProperty, (startPoint.X > mp.X ? mp.X : startPoint.X) + 1);
                            }
                        }
                    }
                    else
                    {
                        visualObjectModel = null;

                    }
                }
            }
        }

        /// <summary>
        /// Decides what a left press begins: a polygon vertex, an eraser record, or a new selection
        /// rectangle, after the early returns for show mode, polygon processing, scaling and
        /// selection.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            // When ProcessPloygon reports true, the press is fully handled and none of the steps
            // below run.
            if (ProcessPloygon(e))
            {
                return;
            }
            if (e.OriginalSource is LANTEVANInkCanvas)
            {
                isClickInInkCanvas = true;
            }
            try
            {
                Point mp = e.GetPosition(mainCanvas);
                // The point must lie strictly inside the selection, so a press exactly on its edge
                // is ignored.
                if (mp.X > 0 && mp.X < drawRect.Rect.Width && mp.Y > 0 && mp.Y < drawRect.Rect.Height)
                {
                    // Clears the current drawing target so that a later move stretches nothing
                    // until a new object is set.
                    visualObjectModel = null;

                    if (UserOperate == UserDrawOpreateType.Polygon)
                    {
                        mainCanvas.IsDrawNewPoint = true;
                        // One DataModel is created on the first vertex and kept for later presses,
                        // so each click adds a point to the same polygon; its ID is "polygon_"
                        // followed by a 32-digit hex GUID.
                        if (dataModel == null)
                        {
                            dataModel = new DataModel()
                            {
                                ID = "polygon_" + Guid.NewGuid().ToString("N")
                            };
                            dataModel.Name = dataModel.ID;
                            mainCanvas.CurrentId = dataModel.ID;
                            mainCanvas.DataModels.Add(dataModel);
                            mainCanvas.MouseMovePoint = mp;
                        }
                        // Each vertex is a draggable 10 by 10 handle centred on the click: a press
                        // at (40,30) places it at left 35, top 25.
                        DragPointControl dragControl = new DragPointControl();
                        DragControlDragBehavior dragControlDragBehavior = new DragControlDragBehavior();
                        Interaction.GetBehaviors(dragControl).Add(dragControlDragBehavior);

                        dragControl.Height = 10;
                        dragControl.Width = 10;
                        dragControl.ControlPoint = mp;
                        dragControl.SetValue(InkCanvas.LeftProperty, dragControl.ControlPoint.X - 5);
                        dragControl.SetValue(InkCanvas.TopProperty, dragControl.ControlPoint.Y - 5);
                        dragControl.ID = dataModel.ID;
                        mainCanvas.Children.Add(dragControl);
                        dataModel.PointControls.Add(dragControl);
                        mainCanvas.InvalidateVisual();
                    }

                }
            }
            catch (Exception)
            {
            }
            // In the scaled or selected state the press goes no further: no drag start, eraser
            // record or selection begins.
            if (isScaled)
            {
                return;
            }

            if (isSelected)
            {
                return;
            }
            Point pointStart = e.GetPosition(rootCanvas);
            // Stores the press position in root canvas coordinates as the start point for a drag.
            vectorDragStart = new Vector(pointStart.X, pointStart.Y);
            if (UserOperate == UserDrawOpreateType.Eraser && e.Source is LANTEVANInkCanvas)
            {
                // Erasing on the ink canvas adds a model carrying only its operation type;
                // Resizechildren skips such Eraser models.
                VisualObjectModel vmodel = new VisualObjectModel();
                vmodel.UserOperate = UserDrawOpreateType.Eraser;
                UserPaintObjects.Add(vmodel);
            }

            // Before a selection exists, a press on a Path starts one: the rectangle begins with
            // zero size at the press point, and release later completes it from drawRectStartPoint
            // and drawRectEndPoint.
            if (!isDrawRectCompleted && e.Source is Path)
            {
                isBeginSelectRect = true;
                drawRectStartPoint = e.GetPosition(mainCanvas);
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectStartPoint);
            }
        }

        #endregion
    }


}

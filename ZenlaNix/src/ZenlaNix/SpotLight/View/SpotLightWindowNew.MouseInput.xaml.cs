/*
 * Handles mouse and keyboard input for a window that dims the screen and lets the user select a
 * rectangular region, draw shapes and text inside it, resize the region by dragging handle
 * controls, and in show mode drag a long image up and down. The handlers share state kept on the
 * window: drawRectStartPoint and drawRectEndPoint, drawRect, visualObjectModel for the shape being
 * drawn, and the flags isBeginSelectRect, isDrawRectCompleted and isUserDragResize. A left-button
 * press on the mask starts a selection, and the release clamps it to the PDF screen corners, cuts
 * it out of mainPath and moves mainCanvas over it. A handle drag goes through UserDragMove to
 * ChangeScaledPoint, which moves the rectangle edges and shifts drawn objects the opposite way;
 * the next button release ends the drag. Resizechildren converts stored object points with
 * PointFromScreen and rebuilds each object's size, position, path geometry and font size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Enums;
using SELMELIO.SpotLightLib.SpotLight;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using UserDrawOpreateType = SELMELIO.Enums.UserDrawOpreateType;
using ZenlaNix.SpotLight.UserControls;
using ZenlaNix.SpotLight.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Shapes;
using SELMELIO.Controls.Adorners;
using SELMELIO.Utilities;

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// SpotLightWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SpotLightWindowNew : SELMELIO.Windows.View.FrameworkBaseWindow
    {
        #region 新增公共方法
        /// <summary>
        /// The resizechildren.
        /// </summary>
        public void Resizechildren()
        {
            // widith and height are filled per object inside the loop below. They are declared out
            // here, so the Text branch reads the value computed for the current object.
            double widith = 0;
            double height = 0;
            // The whole pass is queued with BeginInvoke at Render priority. The method returns at
            // once, and the work runs later on the canvas dispatcher.
            this.mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Removed objects, eraser and red-envelope items, ink strokes and polygons (by
                // current or original operation) are skipped and keep their current values.
                foreach (var d in UserPaintObjects)
                {
                    if (!d.IsRemoved&&
                       d.UserOperate!=UserDrawOpreateType.Eraser &&
                        d.UserOperate != UserDrawOpreateType.RedEnvelope &&
                        !d.IsStroke &&
                        d.UserOperate != UserDrawOpreateType.Polygon &&
                        d.OriUserOperate != UserDrawOpreateType.Polygon)
                    {
                        // Start and End go through PointFromScreen, so they must hold screen
                        // coordinates before this pass and hold canvas coordinates after it. A
                        // second call on the same objects would convert them again.
                        d.Start = this.mainCanvas.PointFromScreen(d.Start);
                        d.End = this.mainCanvas.PointFromScreen(d.End);
                        // The new size is the bounding box of the two points. For example, Start
                        // (10,20) and End (110,70) give a width of 100 and a height of 50.
                        widith = Math.Abs(d.End.X - d.Start.X);
                        height = Math.Abs(d.End.Y - d.Start.Y);
                        if (d.Content is Path)
                        {
                            var path = d.Content as Path;
                            path.Width = Math.Abs(d.End.X - d.Start.X);
                            path.Height = Math.Abs(d.End.Y - d.Start.Y);
                            // Path shapes get 30 extra in each dimension and are placed 15 up and
                            // left, which leaves a 15 margin around the Start–End box. The 100×50
                            // example becomes 130×80 with Left -5 and Top 5.
                            path.Width += 30;
                            path.Height += 30;
                            d.Width = path.Width;
                            d.Height = path.Height;
                            d.SetValue(InkCanvas.TopProperty, Math.Min(d.Start.Y, d.End.Y) - 15);
                            d.SetValue(InkCanvas.LeftProperty, Math.Min(d.Start.X, d.End.X) - 15);
                            // model captures the current item for the delegate below.
                            var model=d;
                            // Invoke runs synchronously at Render priority. TranslatePoint maps
                            // the canvas points into the element's own coordinates, so geometry is
                            // drawn relative to the Left/Top just set; Start (10,20) becomes
                            // (15,15) inside the element.
                            d.Dispatcher.Invoke(new Action(() =>
                            {
                                var start = mainCanvas.TranslatePoint(model.Start, model);
                                var end = mainCanvas.TranslatePoint(model.End, model);
                                if (model.UserOperate == UserDrawOpreateType.Arrow)
                                {
                                    // Arrows pass an angle of 5π/60 radians (15°) and 20 to
                                    // DrawArrow.
                                    path.Data = DrawArrow(start, end, 5 * Math.PI / 60, 20);
                                }
                                else
                                {
                                    // Every other path shape is redrawn as a line, dashed only
                                    // when the operation is Dashed.
                                    path.Data = DrawLine(start, end,model.UserOperate== UserDrawOpreateType.Dashed);
                                }
                            }), System.Windows.Threading.DispatcherPriority.Render);
                        }
                        else
                        {
                            // The scale field is the ratio of new width to the element's previous
                            // Width; an old width of 50 and a new one of 100 give 2. A Width of 0
                            // or NaN makes scale infinite or NaN, and the font code below catches
                            // that.
                            this.scale=widith/d.Width;
                            d.Height = height;
                            d.Width = widith;
                            d.SetValue(InkCanvas.TopProperty, Math.Min(d.Start.Y, d.End.Y));
                            d.SetValue(InkCanvas.LeftProperty, Math.Min(d.Start.X, d.End.X));
                            if (d.UserOperate == UserDrawOpreateType.Text)
                            {
                                var textbox = d.Content as TextBox;
                                if (textbox != null)
                                {
                                    // The text font is scaled by the same ratio, so 16 with scale
                                    // 2 becomes 32.
                                    var fontsize = textbox.FontSize*scale;
                                    // A NaN or infinite size falls back to the view model's font
                                    // size, times scale only when scale is finite.
                                    if (!double.IsNaN(fontsize) && !double.IsInfinity(fontsize))
                                    {
                                        // With scale 0.5, 16 becomes 8 and is raised to 12.
                                        fontsize = fontsize < 12 ? 12 : fontsize;//最小绘制字体12px
                                        textbox.FontSize = fontsize;
                                    }
                                    else
                                    {
                                        fontsize = double.IsNaN(scale) || double.IsInfinity(scale) ? maskViewModel.FontSize : maskViewModel.FontSize * scale;
                                        fontsize = fontsize < 12 ? 12 : fontsize;
                                        textbox.FontSize = fontsize;
                                    }

                                    // Caps the text box to the distance from Start to the canvas's
                                    // right and bottom edges. A canvas 800 wide with Start.X 650
                                    // allows 150; Math.Abs keeps the value positive if Start lies
                                    // beyond the edge.
                                    textbox.MaxWidth = Math.Abs(this.mainCanvas.ActualWidth - d.Start.X);
                                    textbox.MaxHeight = Math.Abs(this.mainCanvas.ActualHeight - d.Start.Y);
                                    // TextSize records the font size that was finally applied,
                                    // after clamping.
                                    d.TextSize = textbox.FontSize;
                                }
                            }
                        }
                    }
                }
                // Hiding coverUc is queued as a separate Render operation, so it runs only after
                // the loop above has finished.
                this.mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    coverUc.Visibility = Visibility.Collapsed;
                }), System.Windows.Threading.DispatcherPriority.Render);
                
            }), System.Windows.Threading.DispatcherPriority.Render);
        }
        #endregion

        #region 重写内部的方法
        /// <summary>
        /// The mask window_ preview mouse left button up 1.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void MaskWindow_PreviewMouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {
            // Cleared on every left-button release, including in show mode;
            // MaskWindow_PreviewMouseLeftButtonDown sets it.
            this.isClickInInkCanvas = false;
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            // visualObjectModel is the shape being drawn by the current drag. It is finished only
            // if it is still the last entry in UserPaintObjects.
            if (this.visualObjectModel != null)
            {
                var visualModel = UserPaintObjects.LastOrDefault();
                if (visualModel != null)
                {
                    if (visualModel.ID == this.visualObjectModel.ID)
                    {
                        // A shape whose Width × Height is under 4 (for example 1×3) is removed
                        // from both the canvas and the list. Otherwise it gets its item handlers
                        // and text binding.
                        if ((visualModel.Width * visualModel.Height) < 4)
                        {
                            this.mainCanvas.Children.Remove(visualModel);
                            UserPaintObjects.Remove(visualModel);
                        }
                        else
                        {
                            AddItemHandler(visualModel);
                            AddTextBinding(visualModel);    
                        }

                    }
                }

                // Cleared either way, so a later mouse move cannot extend a finished shape.
                this.visualObjectModel = null;
            }

            // Region selection ends here once: only while no region is complete and after a press
            // on the mask Path set isBeginSelectRect.
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                isDrawRectCompleted = true;
                isBeginSelectRect = false;
                // Normalises the corners whatever the drag direction. A drag from (300,200) to
                // (100,50) becomes start (100,50) and end (300,200).
                var lefttop = new Point(Math.Min(drawRectStartPoint.X, drawRectEndPoint.X), Math.Min(drawRectEndPoint.Y, drawRectStartPoint.Y));
                var rightbottom= new Point(Math.Max(drawRectStartPoint.X, drawRectEndPoint.X),Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y));
                this.drawRectStartPoint = lefttop;
                this.drawRectEndPoint = rightbottom;
                // Converted to screen coordinates so the corners can be compared with the PDF
                // screen corner points.
                Point start = this.mainCanvas.PointToScreen(this.drawRectStartPoint);
                Point end = this.mainCanvas.PointToScreen(this.drawRectEndPoint);

                // Width and height are taken before clamping. They restore the size below when
                // clamping collapses both corners onto one edge.
                double width = Math.Abs(start.X - end.X);
                double height = Math.Abs(start.Y - end.Y);
                #region 上屏坐标矫正
                // Each coordinate of both corners is clamped into the box between
                // PDFLeftScreenCornerPoint and PDFRightScreenCornerPoint.
                if (start.X < PDFLeftScreenCornerPoint.X)
                {
                    start.X = PDFLeftScreenCornerPoint.X;
                }
                if (start.Y < PDFLeftScreenCornerPoint.Y)
                {
                    start.Y = PDFLeftScreenCornerPoint.Y;
                }
                if (start.X > PDFRightScreenCornerPoint.X)
                {
                    start.X = PDFRightScreenCornerPoint.X;
                }
                if (start.Y > PDFRightScreenCornerPoint.Y)
                {
                    start.Y = PDFRightScreenCornerPoint.Y;
                }

                if (end.X > PDFRightScreenCornerPoint.X)
                {
                    end.X = PDFRightScreenCornerPoint.X;
                }
                if (end.Y > PDFRightScreenCornerPoint.Y)
                {
                    end.Y = PDFRightScreenCornerPoint.Y;
                }
                if (end.X < PDFLeftScreenCornerPoint.X)
                {
                    end.X = PDFLeftScreenCornerPoint.X;
                }
                if (end.Y < PDFLeftScreenCornerPoint.Y)
                {
                    end.Y = PDFLeftScreenCornerPoint.Y;
                }
                //右下角贴近左上角边界
                if (end.X == start.X && end.X <= PDFLeftScreenCornerPoint.X)
                {
                    // With the left edge at 0, a region from -200 to -50 has width 150; both X
                    // values clamp to 0, and end.X becomes 150.
                    end.X = end.X + width;
                }
                    //左上角贴近右下角边界
                else if (end.X == start.X && start.X >= PDFRightScreenCornerPoint.X)
                {
                    // A region lying wholly right of the right edge is rebuilt leftward from that
                    // edge with its original width.
                    start.X = start.X - width;
                }
                //左上角贴近右下角边界
                if (end.Y == start.Y && start.Y >= PDFRightScreenCornerPoint.Y)
                {
                    // A region lying wholly below the bottom edge is rebuilt upward from that edge
                    // with its original height.
                    start.Y = start.Y - height;
                }
                    //右下角贴近左上角边界
                else if (end.Y == start.Y && end.Y <= PDFRightScreenCornerPoint.Y)
                {
                    // After clamping, end.Y never exceeds PDFRightScreenCornerPoint.Y, so this
                    // branch takes every other equal-Y case and extends the region downward by its
                    // original height.
                    end.Y = end.Y + height;
                }
                #endregion
                // Converted back to mainCanvas coordinates once clamping is done.
                this.drawRectStartPoint = this.mainCanvas.PointFromScreen(start);
                this.drawRectEndPoint = this.mainCanvas.PointFromScreen(end);

                // If either side is under 1, both coordinates of the end grow by 1, so the Rect is
                // never empty. A size of 0.5 × 80 becomes 1.5 × 81.
                var rectScale = this.drawRectEndPoint - this.drawRectStartPoint;
                //小于1个像素
                if (rectScale.X < 1 || rectScale.Y < 1)
                {
                    this.drawRectEndPoint = new Point(this.drawRectEndPoint.X + 1, this.drawRectEndPoint.Y + 1);
                }
              
                this.drawRect.Rect = new Rect(this.drawRectStartPoint, this.drawRectEndPoint);
                // Exclude subtracts the selection from oriRectGeometry, which cuts a hole in the
                // dark mask path.
                this.mainPath.Data = Geometry.Combine(this.oriRectGeometry, this.drawRect, GeometryCombineMode.Exclude, null);

                
                // The toolbar is placed from the bottom-right corner before it is shown.
                this.RefreshTooBarPosion(drawRectEndPoint);
                this.toolBar.Visibility = Visibility.Visible;
                // mainCanvas is moved and sized to cover exactly the selected rectangle. From here
                // on, drawing coordinates are relative to its top-left.
                this.mainCanvas.SetValue(Canvas.TopProperty, this.drawRectStartPoint.Y);
                this.mainCanvas.SetValue(Canvas.LeftProperty, this.drawRectStartPoint.X);
                this.mainCanvas.Width = this.drawRect.Rect.Width;
                this.mainCanvas.Height = this.drawRect.Rect.Height;
                this.mainCanvas.Visibility = Visibility.Visible;

                this.AddOrUpdateDragPointControls(this.drawRectStartPoint.X, this.drawRectStartPoint.Y, this.drawRectEndPoint.X, this.drawRectEndPoint.Y, false);

                // The brush comes from window resources; as yields null if the resource is not a
                // SolidColorBrush.
                this.mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;
                //强制缩放一次
                if (!maskViewModel.IsTempModel)
                {
                    IsNeedScalPDF = true;
                    btn_Scale_Click(this, e);
                }

            }
            // Ends a handle drag started in ChangeScaledPoint. It shows the handles and mainCanvas
            // that were hidden there, and repositions the toolbar and handles for the new
            // rectangle.
            if (isUserDragResize)
            {
                IsPagePointHasValue = false;
                this.isUserDragResize = false;
                this.ShowOrHidePointControl(Visibility.Visible);
                this.RefreshTooBarPosion(this.drawRectEndPoint);
                this.mainCanvas.Visibility = Visibility.Visible;
                this.AddOrUpdateDragPointControls(this.drawRectStartPoint.X, this.drawRectStartPoint.Y, this.drawRectEndPoint.X, this.drawRectEndPoint.Y, true);
            }
        }

        /// <summary>
        /// The mask window_ preview mouse move 1.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void MaskWindow_PreviewMouseMove1(object sender, MouseEventArgs e)
        {
            // A move with the left button pressed over the element named btn_Close runs the close
            // handler.
            if (e.LeftButton == MouseButtonState.Pressed && e.OriginalSource is SELMELIO.CaptureLib.CustomControl.IconHorizontalTextCheckBox&& (e.OriginalSource as SELMELIO.CaptureLib.CustomControl.IconHorizontalTextCheckBox).Name == "btn_Close")
            {
                btn_Close_Click(sender, e);
                return;
            }
            // In show mode, a left-button drag scrolls a long screenshot vertically. Drawing input
            // below is not processed.
            if (maskViewModel.IsShowMode)
            {
                if (isLongShoot && e.LeftButton == MouseButtonState.Pressed)
                {
                    // isIniCompleted guards the scroll until initialisation has finished.
                    if (isIniCompleted)
                    {
                        // The matrix converts device pixels to device-independent units. start and
                        // end are the top and bottom of mainCanvas on screen in those units.
                        var matrix = rootCanvas.GetTransformFromDevice();
                        var pt = e.GetPosition(rootCanvas);
                        var start=matrix.Transform(this.mainCanvas.PointToScreen(new Point(0, 0)));
                        var end= matrix.Transform(this.mainCanvas.PointToScreen(new Point(0, mainCanvas.ActualHeight)));
                        // vector is the pointer movement since the last accepted drag point, in
                        // rootCanvas coordinates.
                        this.endLongShoot = new Vector(pt.X, pt.Y);
                        var vector = Vector.Subtract(this.endLongShoot, this.longShootDragMoveStart);
                        // Dragging down stops once the image top is below the screen top. Dragging
                        // up stops once its bottom is inside the work area, so the image cannot be
                        // pulled past either end.
                        if (vector.Y > 0)
                        {
                            if (start.Y > 0)
                            {
                                return;
                            }
                        }
                        else
                        {
                            if (end.Y <= SystemParameters.WorkArea.Height)
                            {
                                return;
                            }
                        }
                        // The new top is the current Canvas.Top plus the vertical movement. An
                        // unset (NaN) top, or a longImageHeight that is NaN or 0, abandons the
                        // move.
                        var top = (double)this.mainCanvas.GetValue(Canvas.TopProperty) + vector.Y;
                        if (double.IsNaN(top)||double.IsNaN(longImageHeight)||longImageHeight == 0)
                        {
                            return;
                        }
                        // The start point advances only when a move is applied. A refused move
                        // therefore carries into the next delta.
                        this.longShootDragMoveStart = endLongShoot;
                        // The canvas and the background grid move together, so drawings stay
                        // aligned with the image.
                        this.mainCanvas.SetValue(Canvas.TopProperty, top);
                        this.backgroundGrid.SetValue(Canvas.TopProperty, top);
                        // The ValueChanged handler is detached while the value is written, so the
                        // scrollbar does not feed the change back. A top of -300 with
                        // longImageHeight 1500 gives 0.2.
                        longImageScrollBar.ValueChanged -= longImageScrollBar_ValueChanged;
                        this.longImageScrollBar.Value = -top / longImageHeight;
                        longImageScrollBar.ValueChanged += longImageScrollBar_ValueChanged;
                    }
                }
                // Show-mode moves are left unhandled, so the event keeps routing.
                e.Handled = false;
                return;
            }
            var point = e.GetPosition(this.mainCanvas);
            // While a polygon is being placed, the pointer is stored as the rubber-band point and
            // the canvas redraws. No shape is resized.
            if (this.mainCanvas.IsDrawNewPoint&& this.UserOperate == UserDrawOpreateType.Polygon)
            {
                this.mainCanvas.MouseMovePoint = point;
                this.mainCanvas.InvalidateVisual();
                return;
            }
            //选中矩形区域范围内
            if (this.visualObjectModel != null)
            {
                // oripoint is the fixed anchor of the shape; the pointer drags the opposite
                // corner.
                var oripoint = this.visualObjectModel.Start;
                var pagepoint = e.GetPosition(this.rootCanvas);
                // Moves with the pointer outside 0..drawRectEndPoint in rootCanvas coordinates
                // leave the shape unchanged.
                if (pagepoint.X >= 0 &&
                    pagepoint.X <= this.drawRectEndPoint.X &&
                    pagepoint.Y >= 0 &&
                    pagepoint.Y < this.drawRectEndPoint.Y)
                {
                    //左键按下
                    if (e.LeftButton == MouseButtonState.Pressed && this.mainCanvas.EditingMode == InkCanvasEditingMode.Ink)
                    {
                        if (this.visualObjectModel == null)
                        {
                            this.visualObjectModel = this.UserPaintObjects.LastOrDefault();
                        }
                        if (this.visualObjectModel == null)
                        {
                            return;
                        }
                        // End follows the pointer, and the size is the box between the anchor and
                        // the pointer.
                        this.visualObjectModel.End = point;
                        if (this.visualObjectModel != null)
                        {
                            this.visualObjectModel.Width = Math.Abs(oripoint.X - point.X);
                            this.visualObjectModel.Height = Math.Abs(oripoint.Y - point.Y);
                            if (this.visualObjectModel.Content is Path)
                            {
                                // Path shapes use the same 30 extra and 15 offset as
                                // Resizechildren, so both produce the same layout.
                                this.visualObjectModel.Width += 30;
                                this.visualObjectModel.Height += 30;
                                this.visualObjectModel.SetValue(InkCanvas.LeftProperty,
                                                                Math.Min(oripoint.X, point.X) - 15);
                                this.visualObjectModel.SetValue(InkCanvas.TopProperty,
                                                                Math.Min(oripoint.Y, point.Y) - 15);
                                var path = this.visualObjectModel.Content as Path;
                                if (path == null)
                                {
                                    return;
                                }
                                // The ends are mapped into the element's coordinates. Operations
                                // other than Arrow, Dashed and Line keep their previous geometry.
                                var start = this.mainCanvas.TranslatePoint(this.visualObjectModel.Start, this.visualObjectModel);
                                var end = this.mainCanvas.TranslatePoint(this.visualObjectModel.End, this.visualObjectModel);
                                switch (this.visualObjectModel.UserOperate)
                                {
                                    case SELMELIO.Enums.UserDrawOpreateType.Arrow:
                                        path.Data = DrawArrow(start, end, 5 * Math.PI / 60, 20);
                                        break;
                                    case SELMELIO.Enums.UserDrawOpreateType.Dashed:
                                    case SELMELIO.Enums.UserDrawOpreateType.Line:
                                        path.Data = DrawLine(start,
                                                             end,
                                                             this.visualObjectModel.UserOperate ==
                                                             SELMELIO.Enums.UserDrawOpreateType.Dashed);
                                        break;
                                }

                            }
                            else
                            {
                                // Other elements take the minimum corner as Left/Top. Anchor
                                // (200,100) with pointer (150,160) gives Left 150, Top 100 and
                                // size 50×60.
                                this.visualObjectModel.SetValue(InkCanvas.TopProperty, oripoint.Y > point.Y ? point.Y : oripoint.Y);
                                this.visualObjectModel.SetValue(InkCanvas.LeftProperty, oripoint.X > point.X ? point.X : oripoint.X);
                            }
                        }
                    }
                    else
                    {
                        // With the button up or the canvas not in Ink mode, the shape is dropped
                        // here. The release handler then sees null and does not attach handlers.
                        this.visualObjectModel = null;
                    }
                }
            }
        }

        /// <summary>
        /// The mask window_ preview mouse left button down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void MaskWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // In show mode a press only records the start point for a long-image drag.
            if (maskViewModel.IsShowMode)
            {
                if (isLongShoot)
                {
                    var pt = e.GetPosition(rootCanvas);
                    longShootDragMoveStart = new Vector(pt.X, pt.Y);
                }
                return;
            }
            #region 绘制标注
            // If ProcessPloygon returns true, the press has been used and nothing else runs.
            if (ProcessPloygon(e))
            {
                return;
            }
            #endregion
            if (e.OriginalSource is LANTEVANInkCanvas)
            {
                // Marks the press as starting on the ink canvas; the button-up handler clears it.
                this.isClickInInkCanvas = true;
            }
            try
            {

                var point = e.GetPosition(this.mainCanvas);
                // Only presses strictly inside the selected rectangle (exclusive bounds in
                // mainCanvas coordinates) clear the current shape or add polygon points.
                if (point.X > 0 && point.X < this.drawRect.Rect.Width && point.Y > 0 && point.Y < this.drawRect.Rect.Height)
                {
                    visualObjectModel = null;



                    #region 标注
                    // The first polygon click creates a DataModel with ID "polygon_" plus 32 hex
                    // digits (Guid format "N") and registers it on the canvas. Later clicks reuse
                    // it while dataModel stays non-null.
                    if (this.UserOperate == UserDrawOpreateType.Polygon)
                    {
                        this.mainCanvas.IsDrawNewPoint = true;
                        if (dataModel == null)
                        {
                            this.dataModel = new DataModel();
                            this.dataModel.ID = "polygon_" + Guid.NewGuid().ToString("N");
                            this.dataModel.Name = this.dataModel.ID;
                            this.mainCanvas.CurrentId = this.dataModel.ID;
                            this.mainCanvas.DataModels.Add(this.dataModel);
                           
                            this.mainCanvas.MouseMovePoint = point;
                        }
                        // Each click adds a 10×10 draggable handle centred on the point (offset by
                        // 5). It is tagged with the polygon ID and added to both the canvas
                        // children and the polygon's PointControls.
                        var dragCtrl = new ZenlaNix.SpotLight.UserControls.DragPointControl();
                        Interaction.GetBehaviors(dragCtrl).Add(new SELMELIO.SpotLightLib.SpotLight.Behaviors.DragControlDragBehavior());
                        dragCtrl.Height = 10;
                        dragCtrl.Width =10;
                        dragCtrl.ControlPoint = point;
                        dragCtrl.SetValue(InkCanvas.LeftProperty, dragCtrl.ControlPoint.X-5);
                        dragCtrl.SetValue(InkCanvas.TopProperty, dragCtrl.ControlPoint.Y-5);
                        dragCtrl.ID = this.dataModel.ID;
                        this.mainCanvas.Children.Add(dragCtrl);
                        this.dataModel.PointControls.Add(dragCtrl);
                        this.mainCanvas.InvalidateVisual();
                    }
                    #endregion

                }
            }
            catch
            {
            }
            // When scaled or selected, a press never starts a new region selection.
            if (isScaled)
            {
                return;
            }
            if (isSelected)
            {
                return;
            }
            // vectorDragStart records the press in rootCanvas coordinates.
            var whitePoint = e.GetPosition(this.rootCanvas);
            this.vectorDragStart = new Vector(whitePoint.X, whitePoint.Y);
            // A selection starts only before any region is complete and when the press came from a
            // Path, i.e. the mask. The rectangle begins with zero size at the press point.
            if (!this.isDrawRectCompleted && e.Source is Path)
            {
                this.isBeginSelectRect = true;
                this.drawRectStartPoint = e.GetPosition(this.mainCanvas);
                this.drawRect.Rect = new Rect(this.drawRectStartPoint, this.drawRectStartPoint);
            }
        }

        #region 画框框拖动

        /// <summary>
        /// Mouse-move handler for the resize handles. It clears IsPagePointHasValue on every call
        /// outside show mode, even without a pressed button. Only PointControl senders resize the
        /// region, and any exception is swallowed.
        /// </summary>
        private void UserDragMove(object o, MouseEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            IsPagePointHasValue = false;
            try
            {
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }
                if (o is PointControl)
                {
                    this.ChangeScaledPoint(o, e);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 半透明剪切范围画布修改范围
        /// </summary>
        /// <param name="o">拖动的控制点</param>
        /// <param name="e">事件参数</param>
        private void ChangeScaledPoint(object o, MouseEventArgs e)
        {
            // Senders that are not a PointControl are ignored.
            var controlPoint = o as PointControl;
            if (controlPoint == null)
            {
                return;
            }
            // The pointer is converted to screen coordinates. Moves outside the PDF screen corners
            // are dropped before dragMoverStart updates, so the next accepted move carries the
            // skipped distance.
            Point dragEndPoint = e.GetPosition(rootCanvas);
            Point start = rootCanvas.PointToScreen(dragEndPoint);
            if (start.X < PDFLeftScreenCornerPoint.X || start.Y < PDFLeftScreenCornerPoint.Y || start.X > PDFRightScreenCornerPoint.X || start.Y > PDFRightScreenCornerPoint.Y)
            {
                return;
            }
            // The first move of a drag hides the handles and records the start point.
            // isUserDragResize stays true until the button-up handler resets it.
            if (!this.isUserDragResize)
            {
                this.ShowOrHidePointControl(Visibility.Collapsed);
            }
            // mainCanvas stays hidden for the whole drag.
            this.mainCanvas.Visibility = Visibility.Hidden;
            // point and dragEndPoint are the same position, so the first move of a drag yields a
            // zero delta.
            var point = e.GetPosition(this.rootCanvas);
            if (!this.isUserDragResize)
            {
                this.dragMoverStart = new Vector(dragEndPoint.X, dragEndPoint.Y);
            }
            this.isUserDragResize = true;
             
          
            var moveEndPoint = new Vector(point.X, point.Y);
            // The delta is measured from the previous call, so each move applies only its own
            // increment. A move from (100,100) to (104,97) gives (4,-3).
            Vector moveVector = Vector.Subtract(moveEndPoint, this.dragMoverStart);
            this.dragMoverStart = moveEndPoint;

            // Left and top edges live in drawRectStartPoint, and right and bottom edges in
            // drawRectEndPoint. Each handle moves only its own edges; RightTopCorner, for example,
            // changes start.Y and end.X.
            switch (controlPoint.PosionType)
            {
                case PointControlPosionEnum.LeftTopCorner:
                    this.drawRectStartPoint = new Point(this.drawRectStartPoint.X + moveVector.X,
                    this.drawRectStartPoint.Y + moveVector.Y);
                    break;
                case PointControlPosionEnum.TopMiddle:
                    this.drawRectStartPoint = new Point(this.drawRectStartPoint.X,
                                                        this.drawRectStartPoint.Y + moveVector.Y);
                    break;
                case PointControlPosionEnum.RightTopCorner:
                    this.drawRectStartPoint = new Point(this.drawRectStartPoint.X,
                                                          this.drawRectStartPoint.Y + moveVector.Y);
                    this.drawRectEndPoint = new Point(this.drawRectEndPoint.X + moveVector.X,
                                                          this.drawRectEndPoint.Y);
                    break;
                case PointControlPosionEnum.RightMiddle:
                    this.drawRectEndPoint = new Point(this.drawRectEndPoint.X + moveVector.X,
                                                          this.drawRectEndPoint.Y);
                    break;
                case PointControlPosionEnum.RightBottomCorner:
                    this.drawRectEndPoint = new Point(this.drawRectEndPoint.X + moveVector.X,
                                                          this.drawRectEndPoint.Y + moveVector.Y);
                    break;
                case PointControlPosionEnum.BottomMiddle:
                    this.drawRectEndPoint = new Point(this.drawRectEndPoint.X, this.drawRectEndPoint.Y + moveVector.Y);
                    break;
                case PointControlPosionEnum.LeftBottomCorner:
                    this.drawRectStartPoint = new Point(this.drawRectStartPoint.X + moveVector.X,
                                                        this.drawRectStartPoint.Y);
                    this.drawRectEndPoint = new Point(this.drawRectEndPoint.X,
                                                          this.drawRectEndPoint.Y + moveVector.Y);
                    break;
                case PointControlPosionEnum.LeftMiddle:
                    this.drawRectStartPoint = new Point(this.drawRectStartPoint.X + moveVector.X,
                                                        this.drawRectStartPoint.Y);
                    break;
            }

            // The mask hole and mainCanvas follow the new rectangle. Rect built from two points
            // normalises crossed edges.
            this.drawRect.Rect = new Rect(this.drawRectStartPoint, this.drawRectEndPoint);
            this.mainPath.Data = Geometry.Combine(this.oriRectGeometry, this.drawRect, GeometryCombineMode.Exclude, null);
            this.mainCanvas.SetValue(Canvas.TopProperty, this.drawRectStartPoint.Y);
            this.mainCanvas.SetValue(Canvas.LeftProperty, this.drawRectStartPoint.X);
            this.mainCanvas.Width = drawRect.Rect.Width;
            this.mainCanvas.Height = drawRect.Rect.Height;

            #region 调整对象范围
            double left = 0;
            double top = 0;

            // Moving a left or top edge moves the canvas origin, so strokes shift by the delta
            // through UpdateStrokesLocation. Right and bottom handles keep the origin and need no
            // shift.
            switch (controlPoint.PosionType)
            {
                case PointControlPosionEnum.LeftTopCorner:
                    this.UpdateStrokesLocation(moveVector.X,moveVector.Y,false);
                    break;
                case PointControlPosionEnum.TopMiddle:
                    this.UpdateStrokesLocation(0, moveVector.Y, false);
                    break;

                case PointControlPosionEnum.RightTopCorner:
                    this.UpdateStrokesLocation(0, moveVector.Y, false);
                    break;

                case PointControlPosionEnum.LeftBottomCorner:
                    this.UpdateStrokesLocation(moveVector.X, 0, false);
                    break;

                case PointControlPosionEnum.LeftMiddle:
                    this.UpdateStrokesLocation(moveVector.X, 0, false);
                    break;
            }

            // Drawn objects shift opposite to the origin so they stay in place on screen. A
            // LeftTopCorner delta of (4,-3) moves Start, End, Left and Top by (-4,+3); unlike
            // Resizechildren, polygons are included here.
            foreach (InkCanvasChildItem obj in this.UserPaintObjects)
            {
                if (obj.UserOperate != UserDrawOpreateType.Eraser && !obj.IsStroke && obj.UserOperate != UserDrawOpreateType.RedEnvelope&& !obj.IsRemoved)
                {
                    left = (double)obj.GetValue(InkCanvas.LeftProperty);
                    top = (double)obj.GetValue(InkCanvas.TopProperty);
                    switch (controlPoint.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            obj.Start = new Point(obj.Start.X - moveVector.X, obj.Start.Y - moveVector.Y);
                            obj.End = new Point(obj.End.X - moveVector.X, obj.End.Y - moveVector.Y);
                            obj.SetValue(InkCanvas.LeftProperty, left - moveVector.X);
                            obj.SetValue(InkCanvas.TopProperty, top - moveVector.Y);
                            break;
                        case PointControlPosionEnum.TopMiddle:
                            obj.Start = new Point(obj.Start.X, obj.Start.Y - moveVector.Y);
                            obj.End = new Point(obj.End.X, obj.End.Y - moveVector.Y);
                            obj.SetValue(InkCanvas.TopProperty, top - moveVector.Y);
                            break;
                        case PointControlPosionEnum.RightTopCorner:
                            obj.Start = new Point(obj.Start.X, obj.Start.Y - moveVector.Y);
                            obj.End = new Point(obj.End.X, obj.End.Y - moveVector.Y);
                            obj.SetValue(InkCanvas.TopProperty, top - moveVector.Y);
                            break;

                        case PointControlPosionEnum.LeftBottomCorner:
                            obj.Start = new Point(obj.Start.X - moveVector.X, obj.Start.Y);
                            obj.End = new Point(obj.End.X -moveVector.X, obj.End.Y);
                            obj.SetValue(InkCanvas.LeftProperty, left - moveVector.X);
                            break;

                        case PointControlPosionEnum.LeftMiddle:
                            obj.Start = new Point(obj.Start.X - moveVector.X, obj.Start.Y);
                            obj.End = new Point(obj.End.X - moveVector.X, obj.End.Y);
                            obj.SetValue(InkCanvas.LeftProperty, left - moveVector.X);
                            break;

                    }
                }
            }
            #endregion
        }

        #endregion
        /// <summary>
        /// The mask window_ preview key down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window outright.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// 文本框输入改变
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text edit re-checks the height of the owning drawn element.
            if (sender is TextBox)
            {
                var textBox = sender as TextBox;
                this.RefreshTextBox(textBox);
            }
        }

        /// <summary>
        /// 均衡文字框大小
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        private void RefreshTextBox(TextBox textBox)
        {
            // The owning element is the first drawn object whose ID equals the TextBox Name.
            var joinModel = this.UserPaintObjects.Where(v => v != null && v.ID == textBox.Name).FirstOrDefault();
            if (textBox == null)
            {
                return;
            }
            // The text with line breaks removed is measured at the box's font, which gives the
            // height of one line. The needed height is that height times LineCount plus 10, so a
            // 21 line height with 3 lines needs 73; the element only grows, never shrinks.
            var fmtStr = new FormattedText(textBox.Text.Replace("\r\n", ""), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch), textBox.FontSize, textBox.Foreground);
            if (joinModel.Height < fmtStr.Height * textBox.LineCount + 10)
            {
                joinModel.Height = fmtStr.Height * textBox.LineCount + 10;
            }
        }
        #endregion
    }
}

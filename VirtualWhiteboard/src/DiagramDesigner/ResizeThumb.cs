/*
 * Resizes the item whose DataContext is a ContentControl on a Canvas as the user drags this thumb,
 * keeping the item's width-to-height ratio. DragStarted hides the active tool menu, caches the
 * item, its parent canvas, its transform origin and its rotation in radians, and shows a
 * SizeAdorner. DragDelta then resizes from the edge named by the thumb's own VerticalAlignment and
 * passes the new size to an XShape stored in the item's Tag. DragCompleted shows the menu again,
 * removes the adorner and, for a rotated item, moves the main window's VBToolMenu below the item's
 * rotated bounding box. The fields carry state between these three handlers, so they only make
 * sense in that order within one drag.
 */
using DrawerLib.Drawers;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using VirtualWhiteboard;
using VirtualWhiteboard.ViewModels;

namespace DiagramDesigner
{
    /// <summary>
    /// Resizes a designeritem
    /// </summary>
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// Read from the item's RenderTransform at drag start; stays null when the item has no
        /// RotateTransform, and DragCompleted then skips the menu placement.
        /// </summary>
        private RotateTransform rotateTransform;
        /// <summary>
        /// Rotation in radians, captured once per drag; DragDelta picks between its
        /// diagonal-scaling branch and its edge branch by testing this value against zero.
        /// </summary>
        private double angle;
        /// <summary>
        /// Set only when the canvas has an adorner layer; DragCompleted removes it and clears it to
        /// null.
        /// </summary>
        private Adorner adorner;
        private Point transformOrigin;
        /// <summary>
        /// Item being resized, taken from DataContext at drag start; DragDelta does nothing while
        /// it is null.
        /// </summary>
        private ContentControl designerItem;
        private Canvas canvas;
        /// <summary>
        /// These constants share their names with the inherited MinHeight/MinWidth properties, so
        /// unqualified uses in this class read 35, not the element's own minimum.
        /// </summary>
        const double MinHeight = 35;
        const double MinWidth = 35;
        /// <summary>
        /// Overwritten at the start of every delta with the size before that step, then read by
        /// DragCompleted for the bounding box.
        /// </summary>
        double oriWidth = 0;
        double oriHeight = 0;
        /// <summary>
        /// Only ResizeThumb_DragDelta1 reads this floor, comparing it against the content's width
        /// or height.
        /// </summary>
        private const double MINIMAL_SIZE = 1.0;
        /// <summary>
        /// Vertical gap in device-independent units left between the rotated item's bounding box
        /// and the tool menu placed under it.
        /// </summary>
        private const double MOVE_OFFSET = 50.0;
        /// <summary>
        /// Axis-aligned width and height of the rotated item, computed in DragCompleted.
        /// </summary>
        private double heightNew;
        private double widthNew;
        /// <summary>
        /// Top-left corner of an unrotated box of the final size centred on the transform-origin
        /// point.
        /// </summary>
        private double oriLeft;
        private double oriTop;
        /// <summary>
        /// Attaches the three handlers that make up one drag: started caches state, delta resizes,
        /// completed restores the menu.
        /// </summary>
        public ResizeThumb()
        {
            DragStarted += new DragStartedEventHandler(this.ResizeThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(this.ResizeThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(this.ResizeThumb_DragCompleted);
        }

        /// <summary>
        /// Prepares a resize: hides the menu that belongs to the selected board and caches the
        /// item, canvas, origin and angle that DragDelta needs.
        /// </summary>
        void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            //隐藏菜单
            ucDrawToolBtnMenu mainToolMenu = HelperMethod.VirtualWBmainWindow.ToolMenu;
            //board选择backGround
            if (WBDataContext.viewModel.SecletBoard != "Whiteboard")
            {
                // Any board other than "Whiteboard" uses the background window's menu;
                // DragCompleted makes the same choice when it shows the menu again.
                HelperMethod.BackGroundWindow.ToolMenu.Visibility = Visibility.Hidden;
            }
            else//选为winboard
            {
                mainToolMenu.Visibility = Visibility.Hidden;
            }

            // Nothing else is cached when DataContext is not a ContentControl or its visual parent
            // is not a Canvas, so later deltas find designerItem null or keep state from an
            // earlier drag.
            designerItem = this.DataContext as ContentControl;
            if (designerItem != null)
            {
                canvas = VisualTreeHelper.GetParent(designerItem) as Canvas;
                if (canvas != null)
                {
                    // RenderTransformOrigin is relative (0..1), so 0.5 means the middle of the
                    // item.
                    transformOrigin = designerItem.RenderTransformOrigin;

                    // Degrees become radians for Math.Sin/Cos, e.g. 90° becomes π/2; any other
                    // kind of transform counts as no rotation.
                    rotateTransform = designerItem.RenderTransform as RotateTransform;
                    if (rotateTransform != null)
                        angle = rotateTransform.Angle * Math.PI / 180.0;
                    else
                        angle = 0.0d;

                    // The SizeAdorner is shown only while dragging and is removed in
                    // DragCompleted.
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(canvas);
                    if (adornerLayer != null)
                    {
                        adorner = new SizeAdorner(designerItem);
                        adornerLayer.Add(adorner);
                    }
                }
            }
        }
        /// <summary>
        /// Resizes on each drag step while keeping the aspect ratio taken from the item's
        /// ActualWidth/ActualHeight. Any exception is caught and dropped, and the event is marked
        /// handled either way.
        /// </summary>
        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                // Every delta sets the control's own minimum size to 35×35, which also bounds the
                // Math.Min caps below through designerItem.MinHeight.
                ContentControl cont = this.DataContext as ContentControl;
                cont.MinHeight = MinHeight;
                cont.MinWidth = MinWidth;
                double ChangeW = cont.ActualWidth;
                double ChangeH = cont.ActualHeight;
                // Width-to-height ratio used to shrink or grow the width with the height; a 100×50
                // item gives 2, so each unit of height adds or removes two units of width.
                double ChangeH_W_Percent = ChangeW / ChangeH;
                string name = (sender as ResizeThumb).Name;
                if (designerItem != null)
                {

                    // Size before this step, kept for the diagonal scaling below and for
                    // DragCompleted.
                    oriWidth = designerItem.Width;
                    oriHeight = designerItem.Height;
                    double deltaVertical = 0;

                    // The thumb's own VerticalAlignment says which edge it sits on; Center and
                    // Stretch do nothing, and horizontal drag is ignored by this handler.
                    switch (VerticalAlignment)
                    {
                        case VerticalAlignment.Bottom:
                            // Sign is flipped so a positive value always shrinks; dragging the
                            // bottom edge down by 10 gives -10 (growth), and shrinking is capped
                            // at ActualHeight minus the minimum height.
                            deltaVertical = Math.Min(-e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                            // No further shrinking once the height is below 35.
                            if (designerItem.Height < MinHeight && deltaVertical > 0)
                            {
                                return;
                            }
                            // No growth once the item's right edge reaches the work area's width.
                            if (Canvas.GetLeft(designerItem) + designerItem.Width >= SystemParameters.WorkArea.Size.Width && deltaVertical < 0)
                            {
                                return;
                            }
                            // For a rotated item the size is scaled along the diagonal. For a
                            // 30×40 item the diagonal is 50; a delta of 10 gives 40, so the height
                            // becomes 40×0.8=32 and the width 40×0.6=24, keeping the ratio.
                            if (angle != 0)
                            {
                                double dodia = Math.Pow(oriWidth, 2) + Math.Pow(oriHeight, 2);
                                dodia = Math.Sqrt(dodia);
                                double finalX = dodia - deltaVertical;
                                double heightPercent = oriHeight / dodia;
                                double widthPercent = oriWidth / dodia;

                                
                                double hh = finalX * heightPercent;
                                double ww = finalX * widthPercent;

                                designerItem.Height = hh;
                                designerItem.Width = ww;
                            }
                            else
                            {
                                // Here angle is 0, so cos is 1 and sin is 0, both position terms
                                // add nothing and the top-left stays put. Dragging a 100×50 item
                                // down by 10 gives delta -10, height 60 and width 120.
                                Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + transformOrigin.Y * deltaVertical * (1 - Math.Cos(-angle)));
                                Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) - deltaVertical * transformOrigin.Y * Math.Sin(-angle));
                                designerItem.Height -= deltaVertical;
                                designerItem.Width -= deltaVertical * ChangeH_W_Percent;
                            }
                            break;
                        case VerticalAlignment.Center:
                            break;
                        case VerticalAlignment.Stretch:
                            break;
                        case VerticalAlignment.Top:
                            // At the top edge a positive VerticalChange (dragging down) shrinks,
                            // so the change is used unnegated and capped the same way.
                            deltaVertical = Math.Min(e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                            if (designerItem.Height < MinHeight && deltaVertical > 0)
                            {
                                return;
                            }
                            if (Canvas.GetLeft(designerItem) + designerItem.Width >= SystemParameters.WorkArea.Size.Width && deltaVertical < 0)
                            {
                                return;
                            }
                            if (angle != 0)
                            {
                                double dodia = Math.Pow(oriWidth, 2) + Math.Pow(oriHeight, 2);
                                dodia = Math.Sqrt(dodia);
                                double finalX = dodia - deltaVertical;
                                double heightPercent = oriHeight / dodia;
                                double widthPercent = oriWidth / dodia;

                                double hh = finalX * heightPercent;
                                double ww = finalX * widthPercent;

                                designerItem.Height = hh;
                                designerItem.Width = ww;
                            }
                            else
                            {
                                // With angle 0 this reduces to moving Top by the delta and leaving
                                // Left unchanged, so the bottom edge stays fixed while the top
                                // follows the pointer.
                                Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + deltaVertical * Math.Cos(-angle) + transformOrigin.Y * deltaVertical * (1 - Math.Cos(-angle)));
                                Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + deltaVertical * Math.Sin(-angle) - transformOrigin.Y * deltaVertical * Math.Sin(-angle));
                                designerItem.Height -= deltaVertical;
                                designerItem.Width -= deltaVertical * ChangeH_W_Percent;
                            }
                            break;
                        default:
                            break;
                    }

                    // A drawer shape stored in Tag receives the new height and width after every
                    // delta.
                    DrawerLib.Drawers.XShape shape = designerItem.Tag as DrawerLib.Drawers.XShape;
                    if (shape != null)
                    {
                        shape.UpdateByAdorner(designerItem.Height, designerItem.Width);
                    }
                }
            }
            catch (Exception ex)
            {
              
            }
            // Set after the try/catch so the drag event counts as handled even when the resize
            // threw.
            e.Handled = true;
        }

        /// <summary>
        /// Uses reflection to read the non-public instance property "PreviousArrangeRect" on the
        /// element's runtime type; a null element gives Rect.Empty. If no such property exists,
        /// GetProperty returns null and the next line throws.
        /// </summary>
        public Rect GetPreviousArrangeRect(UIElement element)
        {
            if (element != null)
            {
                PropertyInfo prop = element.GetType().GetProperty("PreviousArrangeRect", BindingFlags.NonPublic | BindingFlags.Instance);
                return (Rect)prop.GetValue(element, null);
            }
            return Rect.Empty;
        }

        /// <summary>
        /// Resize routine that re-reads the item's canvas, origin and angle on every call, then
        /// scales a Viewbox item proportionally or sizes any other content and its item separately
        /// on both axes.
        /// </summary>
        void ResizeThumb_DragDelta1(object sender, DragDeltaEventArgs e)
        {

            try
            {
                if (designerItem != null)
                {
                    // designerItem is only set by DragStarted, so this routine depends on a drag
                    // having started first.
                    canvas = VisualTreeHelper.GetParent(designerItem) as Canvas;

                    if (canvas != null)
                    {
                        transformOrigin = designerItem.RenderTransformOrigin;

                        rotateTransform = designerItem.RenderTransform as RotateTransform;
                        if (rotateTransform != null)
                            angle = rotateTransform.Angle * Math.PI / 180.0;
                        else
                            angle = 0.0d;
                    }
                }

                if (designerItem != null)
                {
                    double deltaVertical, deltaHorizontal, W_H_Percent;
                    // Viewbox content scales as a whole, so only the height is driven and the
                    // width follows the ratio.
                    if (designerItem.Content is Viewbox)
                    {
                        ContentControl item = this.DataContext as ContentControl;
                        deltaHorizontal = item.ActualWidth;
                        deltaVertical = item.ActualHeight;
                        W_H_Percent = deltaHorizontal / deltaVertical;
                        // Thumbs named "BottomRight" or "TopRight" anchor the left edge; every
                        // other name moves Left as well, so the right edge stays in place.
                        string name = (sender as ResizeThumb).Name;
                        //放大缩小图形
                        if (name == "BottomRight" || name == "TopRight")
                        {
                            if (designerItem != null)
                            {
                                switch (VerticalAlignment)
                                {
                                    case VerticalAlignment.Bottom:
                                        deltaVertical = Math.Min(-e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                                        Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + transformOrigin.Y * deltaVertical * (1 - Math.Cos(-angle)));
                                        Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) - deltaVertical * transformOrigin.Y * Math.Sin(-angle));
                                        designerItem.Height -= deltaVertical;
                                        designerItem.Width -= deltaVertical * W_H_Percent;
                                        break;
                                    case VerticalAlignment.Top:
                                        deltaVertical = Math.Min(e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                                        Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + deltaVertical * Math.Cos(-angle) + transformOrigin.Y * deltaVertical * (1 - Math.Cos(-angle)));
                                        Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + deltaVertical * Math.Sin(-angle) - transformOrigin.Y * deltaVertical * Math.Sin(-angle));
                                        designerItem.Height -= deltaVertical;
                                        designerItem.Width -= deltaVertical * W_H_Percent;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        //改变图形位置
                        else
                        {
                            if (designerItem != null)
                            {
                                switch (VerticalAlignment)
                                {
                                    case VerticalAlignment.Bottom:
                                        deltaVertical = Math.Min(-e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                                        // Left moves by the same amount the width changes;
                                        // shrinking by 10 with ratio 2 takes 20 off the width and
                                        // adds 20 to Left.
                                        Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + deltaVertical * W_H_Percent);
                                        designerItem.Height -= deltaVertical;
                                        designerItem.Width -= deltaVertical * W_H_Percent;
                                        break;
                                    case VerticalAlignment.Top:
                                        deltaVertical = Math.Min(e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                                        Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + deltaVertical * W_H_Percent);
                                        Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + deltaVertical);
                                        designerItem.Height -= deltaVertical;
                                        designerItem.Width -= deltaVertical * W_H_Percent;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-Viewbox content is sized directly, and the item grows or shrinks by
                        // the same amounts on each axis.
                        FrameworkElement desingnerItemContent = designerItem.Content as FrameworkElement;

                        // An unset Width is NaN, and NaN plus any change stays NaN, so the
                        // rendered size is copied in first to give the arithmetic below a real
                        // number.
                        if (double.IsNaN(desingnerItemContent.Width))
                        {
                            desingnerItemContent.Width = desingnerItemContent.RenderSize.Width;
                        }
                        if (double.IsNaN(desingnerItemContent.Height))
                        {
                            desingnerItemContent.Height = desingnerItemContent.RenderSize.Height;
                        }
                        switch (VerticalAlignment)
                        {
                            case VerticalAlignment.Bottom:
                                // A step that would leave the content at MINIMAL_SIZE (1.0) or
                                // smaller is ignored.
                                if (desingnerItemContent.Height + e.VerticalChange > MINIMAL_SIZE)
                                {
                                    desingnerItemContent.Height += e.VerticalChange;
                                    designerItem.Height += e.VerticalChange;
                                }
                                break;
                            case VerticalAlignment.Top:
                                if (desingnerItemContent.Height - e.VerticalChange > MINIMAL_SIZE)
                                {
                                    desingnerItemContent.Height -= e.VerticalChange;
                                    designerItem.Height -= e.VerticalChange;
                                    // Top moves with the pointer so the bottom edge stays where it
                                    // was.
                                    Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + e.VerticalChange);
                                }
                                break;
                            default:
                                break;
                        }

                        // Left and Right thumbs change the width in the same way; the left thumb
                        // also moves Left by the change.
                        switch (HorizontalAlignment)
                        {
                            case System.Windows.HorizontalAlignment.Left:
                                if (desingnerItemContent.Width - e.HorizontalChange > MINIMAL_SIZE)
                                {
                                    desingnerItemContent.Width -= e.HorizontalChange;
                                    double left = designerItem.Width - e.HorizontalChange;
                                    // Math.Abs keeps the assigned width non-negative even if the
                                    // item's width minus the change falls below zero.
                                    designerItem.Width = Math.Abs(left);
                                    Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + e.HorizontalChange);
                                }
                                break;
                            case System.Windows.HorizontalAlignment.Right:
                                if (desingnerItemContent.Width + e.HorizontalChange > MINIMAL_SIZE)
                                {
                                    desingnerItemContent.Width += e.HorizontalChange;
                                    double left = designerItem.Width + e.HorizontalChange;
                                    designerItem.Width = Math.Abs(left);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
              
            }
            // Marked handled here too, after any caught exception.
            e.Handled = true;
        }

        /// <summary>
        /// Ends a resize: shows the menu that DragStarted hid, removes the adorner and, if the item
        /// is rotated, moves the main window's tool menu under the rotated item.
        /// </summary>
        void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            //显示菜单
            ucDrawToolBtnMenu mainToolMenu = HelperMethod.VirtualWBmainWindow.ToolMenu;
            if (WBDataContext.viewModel.SecletBoard != "Whiteboard")
            {
                HelperMethod.BackGroundWindow.ToolMenu.Visibility = Visibility.Visible;
            }
            else
            {
                mainToolMenu.Visibility = Visibility.Visible;
            }

            // Looks up the adorner layer from the canvas cached at drag start and clears the
            // field, so a second completion does nothing here.
            if (this.adorner != null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this.canvas);
                if (adornerLayer != null)
                    adornerLayer.Remove(this.adorner);
                this.adorner = null;
            }
            // The menu is only moved when the item carries a non-zero rotation.
            if (rotateTransform != null)
            {
                if (rotateTransform.Angle != 0)
                {
                    double rotateAngle = Math.Abs(rotateTransform.Angle);

                    // Angles above 180° are folded into 0..180, e.g. 270 becomes 90; the bounding
                    // box repeats every 180°.
                    if (rotateAngle > 180.0)
                    {
                        rotateAngle %= 180;
                    }
                    if (rotateAngle > 90.0)
                    {
                        // Between 90° and 180° cos is negative, and the absolute value gives
                        // h·|cos| + w·sin. For example 120° on 100×50 gives |50·(-0.5) -
                        // 100·0.866| ≈ 111.6 for the height.
                        heightNew = Math.Abs(oriHeight * Math.Cos(rotateAngle * Math.PI / 180.0) - oriWidth * Math.Sin(rotateAngle * Math.PI / 180.0));
                        widthNew = Math.Abs(oriWidth * Math.Cos(rotateAngle * Math.PI / 180.0) - oriHeight * Math.Sin(rotateAngle * Math.PI / 180.0));
                    }
                    else
                    {
                        // Standard bounding box of a rotated rectangle; a 100×50 item at 90° gives
                        // height 100 and width 50.
                        heightNew = (oriHeight * Math.Cos(rotateAngle * Math.PI / 180.0)) +
                                    oriWidth * Math.Sin(rotateAngle * Math.PI / 180.0);
                        widthNew = (oriWidth * Math.Cos(rotateAngle * Math.PI / 180.0)) +
                                    oriHeight * Math.Sin(rotateAngle * Math.PI / 180.0);
                    }
                    // The box above uses the size from the last delta; the current size is read
                    // only afterwards, for the centring below, so swapping these steps changes the
                    // result.
                    oriWidth = designerItem.Width;
                    oriHeight = designerItem.Height;
                    // Transform-origin point mapped into canvas coordinates, i.e. the pivot as it
                    // appears on screen.
                    Point centerPoint = designerItem.TranslatePoint(
                        new Point(designerItem.Width * designerItem.RenderTransformOrigin.X,
                                  designerItem.Height * designerItem.RenderTransformOrigin.Y),
                                  canvas);
                    oriLeft = centerPoint.X - oriWidth / 2;
                    oriTop = centerPoint.Y - oriHeight / 2;

                    // This simplifies to pivot.Y + heightNew/2 + 50 for the top, and pivot.X +
                    // widthNew/2 minus the menu's width for the left, so the menu's right edge
                    // lines up with the bounding box's right edge.
                    Canvas.SetTop(HelperMethod.VirtualWBmainWindow.VBToolMenu, oriTop + ((oriHeight - heightNew) / 2) + heightNew + MOVE_OFFSET);
                    Canvas.SetLeft(HelperMethod.VirtualWBmainWindow.VBToolMenu, oriLeft + (oriWidth - widthNew) / 2 + widthNew - HelperMethod.VirtualWBmainWindow.VBToolMenu.ActualWidth);
                }
            }
        }
    }
}

/*
 * Rotates the ContentControl given as DataContext around its transform-origin point by following
 * the pointer's angle around that point. DragStarted hides and repositions the tool menus, records
 * the pivot in canvas coordinates, the starting pointer vector and the starting angle, and puts a
 * RotateTransform on the item if it has none. DragDelta sets the angle to the start angle plus the
 * signed, rounded angle swept since the press. DragCompleted shows the menu again, places it under
 * the rotated item's bounding box and stores that box's size on an XShape held in the item's Tag.
 */
using DrawerLib;
using DrawerLib.Drawers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using VirtualWhiteboard;
using VirtualWhiteboard.ViewModels;

namespace DiagramDesigner
{
    /// <summary>
    /// Rotates a control about a point, which by default is the center of the control.
    /// </summary>
    public class RotateThumb : Thumb
    {
        /// <summary>
        /// initialAngle, startVector and centerPoint are captured together at drag start; every
        /// delta measures from them rather than from the previous step.
        /// </summary>
        double initialAngle;
        RotateTransform rotateTransform;
        Vector startVector;
        Point centerPoint;
        ContentControl designerItem;
        Canvas canvas;
        double heightNew;
        double widthNew;
        double oriWidth = 0;
        double oriHeight = 0;
        double oriLeft = 0;
        double oriTop = 0;

        Ellipse eStart, ellipse1, eRight, eCenter, eLowest, eF;

        TextBlock eCenterTxt, RTxtx, RoateAngleTxt, eStartTxt, eRightTxt, efTxt, FixTxt;
        public RotateThumb()
        {
            DragDelta += new DragDeltaEventHandler(this.RotateThumb_DragDelta);
            DragStarted += new DragStartedEventHandler(this.RotateThumb_DragStarted);
            DragCompleted += new DragCompletedEventHandler(this.RotateThumb_DragCompleted);
        }

        /// <summary>
        /// Shows the menu for the selected board, then places it under the rotated item; for a
        /// board other than "Whiteboard" the background window's VBToolMenu is the one moved.
        /// </summary>
        private void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            //显示菜单
            ucDrawToolBtnMenu mainToolMenu = HelperMethod.VirtualWBmainWindow.ToolMenu;

            Viewbox toolMenu = HelperMethod.VirtualWBmainWindow.VBToolMenu;
            if (WBDataContext.viewModel.SecletBoard != "Whiteboard")
            {
                HelperMethod.BackGroundWindow.ToolMenu.Visibility = Visibility.Visible;
                toolMenu = HelperMethod.BackGroundWindow.VBToolMenu;
            }
            else
            {
                mainToolMenu.Visibility = Visibility.Visible;
            }

            // The field is set only when the item already had a RotateTransform at start or once a
            // delta has run, so a drag without movement on an item with no RotateTransform stops
            // here.
            if (rotateTransform == null)
            {
                return;
            }
            double rotateAngle = Math.Abs(rotateTransform.Angle);

            // Folds into 0..180 and uses the same rotated-rectangle bounding box as ResizeThumb;
            // for example 200° becomes 20°.
            if (rotateAngle > 180.0)
            {
                rotateAngle %= 180;
            }
            if (rotateAngle > 90.0)
            {
                heightNew = Math.Abs(oriHeight * Math.Cos(rotateAngle * Math.PI / 180.0) - oriWidth * Math.Sin(rotateAngle * Math.PI / 180.0));
                widthNew = Math.Abs(oriWidth * Math.Cos(rotateAngle * Math.PI / 180.0) - oriHeight * Math.Sin(rotateAngle * Math.PI / 180.0));
            }
            else
            {
                heightNew = (oriHeight * Math.Cos(rotateAngle * Math.PI / 180.0)) + oriWidth * Math.Sin(rotateAngle * Math.PI / 180.0);
                widthNew = (oriWidth * Math.Cos(rotateAngle * Math.PI / 180.0)) + oriHeight * Math.Sin(rotateAngle * Math.PI / 180.0);
            }
            // oriTop/oriLeft were built from the pivot, so this places the menu 50 below the
            // bounding box and aligns its right edge with the box's right edge.
            Canvas.SetTop(toolMenu, oriTop + ((oriHeight - heightNew) / 2) + heightNew + 50);
            Canvas.SetLeft(toolMenu, oriLeft + (oriWidth - widthNew) / 2 + widthNew - toolMenu.ActualWidth);
            // Keeps at least 75 units between the menu's top and the bottom of the primary screen.
            if (Canvas.GetTop(toolMenu) + 75 > SystemParameters.PrimaryScreenHeight)
            {
                Canvas.SetTop(toolMenu, SystemParameters.PrimaryScreenHeight - 75);
            }

            // The final bounding-box size is handed to the drawer shape held in Tag.
            XShape drawer = designerItem.Tag as XShape;
            if (drawer != null)
            {
                drawer.heightNew = heightNew;
                drawer.widthNew = widthNew;
            }
        }

        /// <summary>
        /// Hides the menus, then records the pivot, the starting pointer vector and the starting
        /// angle for DragDelta.
        /// </summary>
        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            designerItem = this.DataContext as ContentControl;
            //隐藏菜单
            ucDrawToolBtnMenu mainToolMenu = HelperMethod.VirtualWBmainWindow.ToolMenu;

            Viewbox toolMenu = HelperMethod.VirtualWBmainWindow.VBToolMenu;
            if (WBDataContext.viewModel.SecletBoard != "Whiteboard")
            {
                HelperMethod.BackGroundWindow.ToolMenu.Visibility = Visibility.Hidden;
                toolMenu = HelperMethod.BackGroundWindow.VBToolMenu;
            }
            else//选为winboard
            {
                mainToolMenu.Visibility = Visibility.Hidden;
                // Open fill or stroke panels are collapsed and the menu is moved down by 85 or 145
                // units respectively.
                if (mainToolMenu.FillTool_UP.Visibility == Visibility.Visible)
                {
                    mainToolMenu.FillTool_UP.Visibility = Visibility.Collapsed;
                    Canvas.SetTop(toolMenu, Canvas.GetTop(toolMenu) + 85);
                }
                if (mainToolMenu.StrokeTool_UP.Visibility == Visibility.Visible)
                {
                    mainToolMenu.StrokeTool_UP.Visibility = Visibility.Collapsed;
                    Canvas.SetTop(toolMenu, Canvas.GetTop(toolMenu) + 145);
                }
                mainToolMenu.IsHide = true;
            }

            if (designerItem != null)
            {

                canvas = VisualTreeHelper.GetParent(designerItem) as Canvas;
                if (canvas != null)
                {
                    // The transform-origin point inside the item is mapped to canvas coordinates;
                    // this is the pivot the angle is measured around.
                    centerPoint = designerItem.TranslatePoint(
                        new Point(designerItem.Width * designerItem.RenderTransformOrigin.X,
                                  designerItem.Height * designerItem.RenderTransformOrigin.Y),
                                  canvas);
                    Point startPoint = Mouse.GetPosition(canvas);
                    startVector = Point.Subtract(startPoint, centerPoint);

                    // Any other transform, or none, is replaced by RotateTransform(0), and the
                    // start angle is 0.
                    rotateTransform = designerItem.RenderTransform as RotateTransform;
                    if (rotateTransform == null)
                    {
                        designerItem.RenderTransform = new RotateTransform(0);
                        initialAngle = 0;
                    }
                    else
                    {
                        initialAngle = rotateTransform.Angle;
                    }
                }
                // Size and top-left of the unrotated box around the pivot, used by DragCompleted.
                oriWidth = designerItem.Width;
                oriHeight = designerItem.Height;
                oriLeft = centerPoint.X - oriWidth / 2;
                oriTop = centerPoint.Y - oriHeight / 2;
            }
        }

        /// <summary>
        /// Sets the rotation from the pointer's current position; it needs both designerItem and
        /// canvas from DragStarted.
        /// </summary>
        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (designerItem != null && canvas != null)
            {
                Point currentPoint = Mouse.GetPosition(canvas);
                Vector deltaVector = Point.Subtract(currentPoint, centerPoint);

                // Signed degrees in (-180, 180]; with the start vector (100,0) and the current
                // vector (0,100) the result is 90, clockwise on screen because y grows downward.
                double angle = Vector.AngleBetween(startVector, deltaVector);

                RotateTransform rotateTransform = designerItem.RenderTransform as RotateTransform;
                // Rounded to whole degrees and added to the start angle, so every delta measures
                // from the press rather than from the previous step.
                rotateTransform.Angle = initialAngle + Math.Round(angle, 0);
                this.rotateTransform = rotateTransform;

                // Asks the item to measure again so its layout reflects the new angle.
                designerItem.InvalidateMeasure();

                #region 计算旋转角度后的点位置
                Point p2 = new Point()
                {
                    X = centerPoint.X + designerItem.Width / 2 + 30,
                    Y = centerPoint.Y + designerItem.Height / 2 + 30
                };
                double dodia = MathHelper.GetDistanceDouble(centerPoint, p2);
                double p1p2 = dodia;
                double p1p3 = p2.Y - centerPoint.Y;
                double left = dodia;
                double yv1 = (p1p2 * p1p2 + p1p3 * p1p3 - left * left) / (2 * p1p2 * p1p3);
                double p1angle = 180 - (Math.Round(Math.Acos(yv1) * 180 / Math.PI, 0) * 2);
                double newAngle = 90 - (p1angle + rotateTransform.Angle);
                double fromRotateCos = Math.Cos(newAngle * Math.PI / 180);
                double fromRotateSin = Math.Sin(newAngle * Math.PI / 180);
                #endregion
            }

        }
    }
}

/*
 * Moves the item whose designer ContentControl is this thumb's DataContext around its canvas, and
 * hides and reshows the active board's tool menu around the drag. DragStarted caches the item and
 * its RotateTransform and hides the menu, so it must run before DragDelta can move anything. Each
 * DragDelta turns the mouse offset through the item's rotation and adds it to Canvas.Left and
 * Canvas.Top. An axis is held still only when the item is already past a primary-screen edge and
 * the offset points further out. DragCompleted shows the menu again and, for a rotated item,
 * places the menu's Viewbox below the rotated item's bounding box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using VirtualWhiteboard;
using VirtualWhiteboard.ViewModels;

namespace DiagramDesigner
{
    /// <summary>
    /// 拖动Thumb
    /// </summary>
    public class MoveThumb:Thumb
    {
        /// <summary>
        /// Set in DragStarted and read by the other two handlers. It is null when the item's
        /// RenderTransform is not a RotateTransform.
        /// </summary>
        private RotateTransform rotateTransform;
        private ContentControl designerItem;

        /// <summary>
        /// The size of the rotated item's bounding box, computed in DragCompleted from the
        /// unrotated size and the angle.
        /// </summary>
        double heightNew = 0;
        double widthNew = 0;

        double oriWidth = 0;
        double oriHeight = 0;

        /// <summary>
        /// The unrotated box's top-left corner, derived by treating the transform-origin point as
        /// the centre.
        /// </summary>
        double oriLeft = 0;
        double oriTop = 0;
        Point centerPoint = new Point();
        private Canvas canvas = null;//节点所在的panel

        public MoveThumb()
        {
            DragStarted += new DragStartedEventHandler(MoveThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(MoveThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(MoveThumb_DragCompleted);
        }
        void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ucDrawToolBtnMenu drawTool = HelperMethod.VirtualWBmainWindow.ToolMenu;
            Viewbox viewBox = HelperMethod.VirtualWBmainWindow.VBToolMenu;
         
            // Any board other than "Whiteboard" uses the background window's menu. Otherwise the
            // main window's menu is used.
            if (WBDataContext.viewModel.SecletBoard != "Whiteboard")
            {
                viewBox = HelperMethod.BackGroundWindow.VBToolMenu;
                HelperMethod.BackGroundWindow.ToolMenu.Visibility = Visibility.Visible;
            }
            else
            {
                drawTool.Visibility = Visibility.Visible;
            }
            // Only rotated items are repositioned here. Unrotated items keep the menu position
            // that ResizeRotateAdorner.ArrangeOverride gives them.
            if (rotateTransform != null)
            {
                Canvas designerCanvas = VisualTreeHelper.GetParent(designerItem) as Canvas;
                // The render-transform origin does not move under rotation, so mapping it to the
                // canvas gives the pivot's canvas position.
                Point centerP = designerItem.TranslatePoint(new Point(designerItem.Width * designerItem.RenderTransformOrigin.X,
                    designerItem.Height * designerItem.RenderTransformOrigin.Y), designerCanvas);
                
                centerPoint.X = centerP.X + designerItem.Width / 2 + 30;
                centerPoint.Y = centerP.Y + designerItem.Height / 2 + 30;

                oriWidth = designerItem.Width;
                oriHeight = designerItem.Height;

                oriLeft = centerP.X - oriWidth / 2;
                oriTop = centerP.Y - oriHeight / 2;

                // The angle is folded into 0..180, so -270 becomes 270 and then 90. Exactly 180 is
                // kept and falls into the >90 branch, where cos = -1 and sin = 0 give back H and
                // W.
                double angle = Math.Abs(rotateTransform.Angle);
                if (angle > 180)
                {
                    angle %= 180;
                }
                
                /*
                 * 最大包围矩形的高度与宽度均选取以下两个中的最大值
                 * height = H * Cos(y) + W * Sin(y)
                 * width = W * Cos(y) + H * Sin(y)
                 */

                if (angle > 90)
                {
                    // Above 90° the cosine is negative, so subtracting and taking the absolute
                    // value equals H·|cos| + W·sin.
                    heightNew = Math.Abs(oriHeight * Math.Cos(angle * Math.PI / 180) - oriWidth * Math.Sin(angle * Math.PI / 180));
                    widthNew = Math.Abs(oriWidth * Math.Cos(angle * Math.PI / 180) - oriHeight * Math.Sin(angle * Math.PI / 180));
                }
                else
                {
                    // Example: W=100, H=50 at 30° gives height 50·0.866 + 100·0.5 = 93.3 and width
                    // 86.6 + 25 = 111.6.
                    heightNew = oriHeight * Math.Cos(angle * Math.PI / 180) + oriWidth * Math.Sin(angle * Math.PI / 180);
                    widthNew = oriWidth * Math.Cos(angle * Math.PI / 180) + oriHeight * Math.Sin(angle * Math.PI / 180);
                }
                if (angle != 0)
                {
                    // The bounding box shares the item's centre, so its top is oriTop + (oriHeight
                    // - heightNew)/2. The menu sits 50 below the box's bottom and is right-aligned
                    // to the box's right edge. Example: oriTop 100, H 50 and heightNew 93.3 give a
                    // box bottom of 171.65 and a menu top of 221.65.
                    Canvas.SetTop(viewBox, oriTop + (oriHeight - heightNew) / 2 + heightNew + 50);
                    Canvas.SetLeft(viewBox, oriLeft + (oriWidth - widthNew) / 2 + widthNew - viewBox.Width);
                }
            }
            // Keeps 75 units of menu height above the primary screen's bottom.
            if (Canvas.GetTop(viewBox)+75> SystemParameters.PrimaryScreenHeight)
            {
                Canvas.SetTop(viewBox, SystemParameters.PrimaryScreenHeight - 75);
            }
        }
        void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // If DataContext is not a ContentControl, designerItem becomes null and DragDelta does
            // nothing.
            designerItem = DataContext as ContentControl;
            if(designerItem != null)
            {
                rotateTransform = designerItem.RenderTransform as RotateTransform;
            }
            //控制转动框
            ucDrawToolBtnMenu drawTool = HelperMethod.VirtualWBmainWindow.ToolMenu;
         
            if (WBDataContext.viewModel.SecletBoard != "Whiteboard")
            {
                HelperMethod.BackGroundWindow.ToolMenu.Visibility = Visibility.Hidden;
            }
            else
            {
                drawTool.Visibility = Visibility.Hidden;
            }
        }

        void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if(designerItem != null)
            {
                //拖动的Delta
                Point dragDelta = new Point(e.HorizontalChange, e.VerticalChange);

                if(rotateTransform != null)
                {
                    // The offset is turned through the item's rotation to give a canvas-space
                    // direction. For example, (10,0) on an item turned 90° becomes roughly (0,10).
                    dragDelta = rotateTransform.Transform(dragDelta);
                }
                #region 移动后的节点在图层内部
                // The check uses the position before the move, so a single delta can still carry
                // the item past an edge by up to its own size.
                if ((Canvas.GetLeft(designerItem) < 0 && dragDelta.X < 0) //左边界
                        || (Canvas.GetLeft(designerItem) > SystemParameters.PrimaryScreenWidth - designerItem.ActualWidth
                        && dragDelta.X > 0)  //右边界
                    )
                {
                   
                }
                else
                {
                    Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + dragDelta.X);//left
                }
                if ((Canvas.GetTop(designerItem) < 0 && dragDelta.Y < 0) //上边界
                       || (Canvas.GetTop(designerItem) > SystemParameters.PrimaryScreenHeight - designerItem.ActualHeight
                       && dragDelta.Y > 0)  //下边界
                   )
                {
                    
                }
                else
                {
                    Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + dragDelta.Y);//top
                }
                #endregion
            }
        }
    }
}

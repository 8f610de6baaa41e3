using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Ink;
using SELMELIO.Controls;
using SELMELIO.Utilities;
using System.Windows.Shapes;
using SELMELIO.Controls.Adorners;
using System.Windows.Threading;
using System.Timers;
using SELMELIO.Enums;
using SELMELIO.Models;
using ZenlaNix.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.Magnifier.SpotLight.UserControls;
using UserDrawOpreateType = SELMELIO.Enums.UserDrawOpreateType;
using System.Windows.Interactivity;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Windows;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : IDisposable
    {
        #region 功能方法

        /// <summary>
        /// 添加或更新边缘拖动控制点
        /// </summary>
        /// <param name="minx"></param>
        /// <param name="miny"></param>
        /// <param name="maxx"></param>
        /// <param name="maxy"></param>
        /// <param name="isUpdate"></param>
        private void AddOrUpdateDragPointControls(double minx, double miny, double maxx, double maxy, bool isUpdate = true)
        {
            // Corners and edge midpoints. Example: minx 0 and maxx 100 put the top middle handle
            // at x = 50.
            Point LT = new Point(minx, miny);
            Point MT = new Point(minx + (maxx - minx) / 2.0, miny);
            Point TR = new Point(maxx, miny);
            Point RM = new Point(maxx, miny + (maxy - miny) / 2.0);
            Point RB = new Point(maxx, maxy);
            Point BM = new Point(minx + (maxx - minx) / 2.0, maxy);
            Point LB = new Point(minx, maxy);
            Point LM = new Point(minx, miny + (maxy - miny) / 2.0);
            // Each call with isUpdate false adds eight new controls to rootCanvas, and the fields
            // then point to the newest set.
            if (!isUpdate)
            {
                this.AddPC(LT, PointControlPosionEnum.LeftTopCorner);
                this.AddPC(MT, PointControlPosionEnum.TopMiddle);
                this.AddPC(TR, PointControlPosionEnum.RightTopCorner);
                this.AddPC(RM, PointControlPosionEnum.RightMiddle);
                this.AddPC(RB, PointControlPosionEnum.RightBottomCorner);
                this.AddPC(BM, PointControlPosionEnum.BottomMiddle);
                this.AddPC(LB, PointControlPosionEnum.LeftBottomCorner);
                this.AddPC(LM, PointControlPosionEnum.LeftMiddle);
            }
            else
            {
                this.UpdatePC(this.pointControlLeftTop, LT, PointControlPosionEnum.LeftTopCorner);
                this.UpdatePC(this.pointControlTop, MT, PointControlPosionEnum.TopMiddle);
                this.UpdatePC(this.pointControlRightTop, TR, PointControlPosionEnum.RightTopCorner);
                this.UpdatePC(this.pointControlRight, RM, PointControlPosionEnum.RightMiddle);
                this.UpdatePC(this.pointControlBottomRight, RB, PointControlPosionEnum.RightBottomCorner);
                this.UpdatePC(this.pointControlBottom, BM, PointControlPosionEnum.BottomMiddle);
                this.UpdatePC(this.pointControlBottomLeft, LB, PointControlPosionEnum.LeftBottomCorner);
                this.UpdatePC(this.pointControlLeft, LM, PointControlPosionEnum.LeftMiddle);
            }
        }
        /// <summary>
        /// AddPointControl
        /// </summary>
        /// <param name="point"></param>
        /// <param name="posionTypee"></param>
        private void AddPC(Point point, PointControlPosionEnum posionTypee)
        {
            PointControl pointControl = new PointControl();
            // The high ZIndex keeps the handles above the other rootCanvas children.
            pointControl.SetValue(Panel.ZIndexProperty, 999999);
            ControlDragBehavior cdb = new ControlDragBehavior();
            Interaction.GetBehaviors(pointControl).Add(cdb);
            pointControl.Height = 10;
            pointControl.Width = 10;
            pointControl.ControlPoint = point;
            pointControl.PosionType = posionTypee;
            // Handles are 10×10, so subtracting 5 centres them on the control point.
            pointControl.SetValue(Canvas.LeftProperty, pointControl.ControlPoint.X - 5.0);
            pointControl.SetValue(Canvas.TopProperty, pointControl.ControlPoint.Y - 5.0);
            rootCanvas.Children.Add(pointControl);
            switch (posionTypee)
            {
                case PointControlPosionEnum.LeftTopCorner:
                    pointControlLeftTop = pointControl;
                    break;
                case PointControlPosionEnum.TopMiddle:
                    pointControlTop = pointControl;
                    break;
                case PointControlPosionEnum.RightTopCorner:
                    pointControlRightTop = pointControl;
                    break;
                case PointControlPosionEnum.RightMiddle:
                    pointControlRight = pointControl;
                    break;
                case PointControlPosionEnum.RightBottomCorner:
                    pointControlBottomRight = pointControl;
                    break;
                case PointControlPosionEnum.BottomMiddle:
                    pointControlBottom = pointControl;
                    break;
                case PointControlPosionEnum.LeftBottomCorner:
                    pointControlBottomLeft = pointControl;
                    break;
                case PointControlPosionEnum.LeftMiddle:
                    pointControlLeft = pointControl;
                    break;
            }
        }

        /// <summary>
        /// 更新拖动点位置
        /// </summary>
        /// <param name="pointControl"></param>
        /// <param name="point"></param>
        /// <param name="posionTypee"></param>
        private void UpdatePC(PointControl pointControl, Point point, PointControlPosionEnum posionTypee)
        {
            if (pointControl == null)
                return;
            try
            {
                pointControl.ControlPoint = point;
                pointControl.PosionType = posionTypee;
                pointControl.SetValue(Canvas.LeftProperty, pointControl.ControlPoint.X - 5.0);
                pointControl.SetValue(Canvas.TopProperty, pointControl.ControlPoint.Y - 5.0);
            }
            catch { }
        }
        private void RefreshTooBarPosion(Point point)
        {
            // The toolbar sits 5 below the lower edge of the rectangle. When that edge is within
            // 50 of the work area bottom, it is pinned at height − 65. Example: with a work area
            // height of 1040 and the edge at 1000, Top is 975.
            if (Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 50 >= SystemParameters.WorkArea.Height)
            {
                toolBar.SetValue(Canvas.TopProperty, SystemParameters.WorkArea.Height - 30 - 35);
            }
            else
            {
                toolBar.SetValue(Canvas.TopProperty, Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 5);
            }
            // The toolbar is right-aligned to the rectangle's right edge. It falls back to x = 30
            // when it would cross the left border, and to the work area's right edge when the
            // rectangle extends past it.
            double left = Math.Max(drawRectEndPoint.X, drawRectStartPoint.X);
            if (left - toolBar.ActualWidth <= 0)
            {
                left = 30;
            }
            else if (left >= SystemParameters.WorkArea.Width)
            {
                left = SystemParameters.WorkArea.Width - toolBar.ActualWidth;
            }
            else
            {
                left = left - toolBar.ActualWidth;
            }
            toolBar.SetValue(Canvas.LeftProperty, left);
        }

        /// <summary>
        /// 调整自由绘制的笔画的位置
        /// </summary>
        /// <param name="wscale"></param>
        /// <param name="hscale"></param>
        private void ScaleStrokesLocation(double wscale, double hscale)
        {
            if (mainCanvas.Strokes.Count > 0)
            {
                mainCanvas.Select(mainCanvas.Strokes);
                Rect previousRect = mainCanvas.GetSelectionBounds();
                // There is nothing to scale when the strokes have no extent.
                if (previousRect.IsEmpty || (previousRect.Width == 0 && previousRect.Height == 0))
                { return; }
                double pTop = previousRect.Location.X;
                double pLeft = previousRect.Location.Y;
                double pWidth = previousRect.Width * wscale;
                double pHeight = previousRect.Height * hscale;
                double wOffset = (pWidth - previousRect.Width) / 2;
                double hOffset = (pHeight - previousRect.Height) / 2;
                Rect newRect = new Rect();
                // The location is scaled about the canvas origin, not about the strokes' centre.
                // Example: bounds (10,20,100,50) with wscale 2, hscale 1 become (20,20,200,50).
                Point p = new Point(pTop * wscale, pLeft * hscale);
                newRect.Location = p;
                newRect.Width = pWidth;
                newRect.Height = pHeight;
                MoveSelection(previousRect, newRect);
            }
        }
        /// <summary>
        /// 绘制箭头
        /// </summary>
        /// <param name="pointStart">起点</param>
        /// <param name="pointEnd">箭头的指向点</param>
        /// <param name="arrowAngle">箭头与线段夹角（最后显示为夹角的两倍）</param>
        /// <param name="arrowLength">箭头长度</param>
        public StreamGeometry DrawArrow(Point pointStart, Point pointEnd, double arrowAngle = 0.2617993877991494, double arrowLength = 20)
        {
            double sx = pointStart.X;
            double sy = pointStart.Y;
            double ex = pointEnd.X;
            double ey = pointEnd.Y;
            // Atan only returns -π/2..π/2, so it loses which way the line points. dis restores
            // that by flipping the barbs toward the start point.
            double sEdge = Math.Atan((ey - sy) / (ex - sx));
            double angle1 = sEdge - arrowAngle;
            double angle2 = sEdge + arrowAngle;
            //判断方向
            int dis = (ex >= sx) ? -1 : 1;//起始x小于终点x，方向为-1
            // Outer barb at the full arrowLength and inner barb at arrowLength/1.5 on the same
            // side. Example: from (0,0) to (100,0) with the defaults, the barbs sit about 19.3 and
            // 12.9 back from the tip.
            double x1 = ex + dis * arrowLength * Math.Cos(angle1);
            double y1 = ey + dis * arrowLength * Math.Sin(angle1);
            double x2 = ex + dis * arrowLength / 1.5 * Math.Cos(angle1);
            double y2 = ey + dis * arrowLength / 1.5 * Math.Sin(angle1);
            double x3 = ex + dis * arrowLength * Math.Cos(angle2);
            double y3 = ey + dis * arrowLength * Math.Sin(angle2);
            double x4 = ex + dis * arrowLength / 1.5 * Math.Cos(angle2);
            double y4 = ey + dis * arrowLength / 1.5 * Math.Sin(angle2);
            // The closed outline runs start, inner barb, outer barb, tip, outer barb, inner barb,
            // start. This gives a filled shaft that widens into the head.
            Point[] points = new Point[]
              {
                new Point (sx,sy),
                new Point (x2,y2),
                  new Point (x1,y1),
                  new Point (ex,ey),
                  new Point (x3,y3),
                  new Point (x4,y4),
                  new Point (sx,sy)
              };
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext sgc = geometry.Open())
            {
                sgc.BeginFigure(pointStart, true, true);
                sgc.PolyLineTo(points, true, true);
            }
            var bound = geometry.GetRenderBounds(new Pen(new SolidColorBrush(System.Windows.Media.Colors.Green), 5), 10, ToleranceType.Relative);
            return geometry;
        }

        public StreamGeometry DrawLine(Point startPt, Point endPt, bool isSpotLine = false)
        {
            StreamGeometry geometry = new StreamGeometry();
            geometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext sgc = geometry.Open())
            {
                sgc.BeginFigure(startPt, true /* is filled */, false /* is closed */);
                sgc.LineTo(endPt, true /* is stroked */, true /* is smooth join */);
            }
            return geometry;
        }
        #endregion

        #region 调试

        /// <summary>
        /// 调试输出
        /// </summary>
        /// <param name="info"></param>
        public static void DEBUGOutput(string info)
        {
        }
        #endregion

        #region 独立释放资源
        /// <summary>
        /// 类析构，清理资源
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message);
            }
        }
        ~MaskWindowNew()
        {
            // The finalizer path touches no managed objects, because they may already have been
            // finalized.
            Dispose(false);
        }

        /// <summary>
        /// dispoase方法
        /// </summary>
        /// <param name="disposeManageResourse"></param>
        protected virtual void Dispose(bool disposeManageResourse)
        {
            if (!this._disposed)
            {
                if (disposeManageResourse)
                {
                    //释放托管对象
                    try
                    {
                        // Clearing only runs on explicit disposal. Errors are written to the
                        // console rather than thrown.
                        this.UserPaintObjects.Clear();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("error:" + ex.Message);
                    }
                }
            }
            // After the first call, later calls do nothing.
            _disposed = true;
        }
        #endregion

    }
}

/*
 * Geometry helpers for drawers. They find a point a given distance from a start point, either
 * toward a second point or along an angle. They also decide a polygon's winding from the signs of
 * the cross products of consecutive edges.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using DrawerLib.Drawers;

namespace DrawerLib
{
    /// <summary>
    /// 三角形帮助类
    /// </summary>
    public class TriangleHelper
    {


        /// <summary>
        /// 给出两个点，求出出 两点之间 得到某一个长度 的点（ 沿线段方向）
        /// </summary>
        public static Point FindTwoPoints(Point point1, Point point2, int length)
        {
            Point startPoint = new Point(point1.X, point1.Y);
            Point toPoint = new Point(point2.X, point2.Y);
            Vector startToEnd = toPoint - startPoint;
            // The unit vector makes length count in point units: from (0,0) toward (6,8) with
            // length 5 the result is (3,4).
            startToEnd.Normalize();
            Point point = startPoint + length * startToEnd;
            return point;
        }

        public static Point FindTwoPointsBySlope(Point point1, double slope, double alpha, int length)
        {
            // alpha is an angle in radians from the +X axis: from (1,1) with alpha 0 and length 10
            // the result is (11,1).
            var x = point1.X + length * Math.Cos(alpha);
            var y = point1.Y + length * Math.Sin(alpha);
            return new Point() {X = x, Y = y};
        }

        /// <summary>
        /// 计算顺时针方向
        /// </summary>
        /// <param name="points"></param>
        public static ClockDirection CalculateClockDirection(List<Point> points, bool isYAxixToDown)
        {
            int counter = 0;
            int i;
            int j;
            double z;
            // Negating every Y when the axis points down turns screen coordinates into a Y-up
            // frame before the cross products are taken.
            var x = isYAxixToDown ? -1 : 1;
            if (points == null || points.Count < 3)
            {
              return   ClockDirection.None;
            }
            int nvert = points.Count;

            for (i = 0; i < nvert; i++)
            {
                j = (i + 1) % nvert;
                var k = (i + 2) % nvert;
                // z is the cross product of edges i→j and j→k. The modulo wraps the last vertices
                // back to the first, closing the polygon.
                z = (points[j].X - points[i].X) * (points[k].Y * x - points[j].Y * x);
                z -= (points[j].Y * x - points[i].Y * x) * (points[k].X - points[j].X);
                if (z < 0)
                {
                    counter--;
                }
                else if (z > 0)
                {
                    counter++;
                }
            }
            // A majority of positive turns means counterclockwise, and a tie gives None. With Y
            // up, (0,0),(1,0),(0,1) gives z = 1 at all three corners, a counter of 3, and
            // Counterclockwise.
            if (counter > 0)
            {
                return ClockDirection.Counterclockwise;
            }
            else if (counter < 0)
            {
                return ClockDirection.Clockwise;
            }
            else
            {
                return ClockDirection.None;
            }
        }


    }
}

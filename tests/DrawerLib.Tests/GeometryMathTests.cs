using System.Collections.Generic;
using System.Windows;
using DrawerLib;
using DrawerLib.Helpers;
using Xunit;

namespace DrawerLib.Tests
{
    /// <summary>
    /// The length, angle and winding maths the measured shapes label and lay out with.
    /// </summary>
    public class GeometryMathTests
    {
        [Fact]
        public void ConvertLength_rounds_pixels_then_gives_centimetres()
        {
            // 5.6 px rounds to 6 px, 0.159 cm; unrounded it would show "0.1".
            Assert.Equal("0.2", MathHelper.ConvertLength(5.6, "0.0"));
        }

        [Fact]
        public void GetDistance_truncates_each_side_and_the_root()
        {
            // Sides 3.9 and 4.9 truncate to 3 and 4, whose root is 5; the exact distance, about
            // 6.26, would give 6.
            Assert.Equal(5, MathHelper.GetDistance(new Point(0, 0), new Point(3.9, 4.9)));
            // The double version keeps fractions: sides 3 and 4 give exactly 5.
            Assert.Equal(5.0, MathHelper.GetDistanceDouble(new Point(1, 1), new Point(4, 5)), 9);
        }

        [Fact]
        public void FindTwoPoints_steps_along_the_segment_and_by_angle()
        {
            // The segment is 50 long, so a step of 10 is a fifth of it: (6, 8).
            var p = TriangleHelper.FindTwoPoints(new Point(0, 0), new Point(30, 40), 10);
            Assert.Equal(6, p.X, 9);
            Assert.Equal(8, p.Y, 9);

            // With these angles the step of 10 goes wholly along y, from (1,1) to (1,11).
            var q = TriangleHelper.FindTwoPointsBySlope(new Point(1, 1), 0, System.Math.PI / 2, 10);
            Assert.Equal(1, q.X, 9);
            Assert.Equal(11, q.Y, 9);
        }

        [Fact]
        public void CalculateClockDirection_follows_the_y_axis_and_needs_three_points()
        {
            var square = new List<Point> { new Point(0, 0), new Point(1, 0), new Point(1, 1), new Point(0, 1) };

            // The flag reverses the winding of the same points, as when y points down on screen.
            Assert.Equal(ClockDirection.Counterclockwise, TriangleHelper.CalculateClockDirection(square, false));
            Assert.Equal(ClockDirection.Clockwise, TriangleHelper.CalculateClockDirection(square, true));
            // Fewer than three points have no winding.
            Assert.Equal(ClockDirection.None, TriangleHelper.CalculateClockDirection(new List<Point> { new Point(0, 0), new Point(1, 1) }, false));
            // Collinear points enclose no area, so they have no winding either.
            Assert.Equal(ClockDirection.None, TriangleHelper.CalculateClockDirection(new List<Point> { new Point(0, 0), new Point(1, 1), new Point(2, 2) }, false));
        }

        [Fact]
        public void A_polygon_edge_crossing_an_earlier_one_and_a_corner_outside_are_found()
        {
            Point at;
            // The diagonals cross at their middle, (2,2).
            Assert.Equal(1, Geometry2DHelper.GetIntersection(new Point(0, 0), new Point(4, 4), new Point(0, 4), new Point(4, 0), out at));
            Assert.Equal(new Point(2, 2), at);
            // The lines meet at (2,2), beyond the end (1,1) of the first segment, so the answer is
            // 0.
            Assert.Equal(0, Geometry2DHelper.GetIntersection(new Point(0, 0), new Point(1, 1), new Point(0, 4), new Point(4, 0), out at));
            // Parallel segments give -1.
            Assert.Equal(-1, Geometry2DHelper.GetIntersection(new Point(0, 0), new Point(4, 0), new Point(0, 1), new Point(4, 1), out at));

            var arrow = new[] { new Point(0, 0), new Point(10, 0), new Point(10, 10), new Point(5, 4), new Point(0, 10) };
            Assert.True(Geometry2DHelper.PointInPolygon(new Point(2, 2), arrow));
            // (5,8) lies in the notch under the corner (5,4): inside the bounding box but outside
            // the shape.
            Assert.False(Geometry2DHelper.PointInPolygon(new Point(5, 8), arrow));
        }
    }
}

using System.Windows;
using SELMELIO.Windows.XRuler.Extensions;
using Xunit;

namespace SELMELIO.Windows.Tests
{
    /// <summary>
    /// The point and angle maths the ruler, set squares, protractor and compasses draw with.
    /// </summary>
    public class PointExtensionsTests
    {
        [Fact]
        public void ProjToVector_projects_a_point_onto_the_ruler_edge_less_its_zero_point()
        {
            // The expected 6 is 10 less the zero point's 4. The y offset of 5 drops out.
            var p = new Point(10, 5).ProjToVector(new Point(4, 0));

            Assert.Equal(6, p.X, 6);
            Assert.Equal(0, p.Y, 6);
        }

        [Fact]
        public void Compass_radius_and_leg_angle_come_from_distance_and_radians_to_degrees()
        {
            // A 3-4-5 triangle: dx is 3, dy is 4, so the distance is 5.
            Assert.Equal(5, new Point(1, 1).Distance(new Point(4, 5)), 9);
            // asin(0.5) is π/6, which is 30 degrees.
            Assert.Equal(30, System.Math.Asin(0.5).ToDegree(), 9);
            Assert.Equal(System.Math.PI / 2, 90.0.ToRadians(), 9);
        }

        [Theory]
        [InlineData(725, 5)]
        [InlineData(-725, -5)]
        public void ClampAngle_keeps_the_rotation_within_one_turn(double angle, double expected)
        {
            // 725 is 2 × 360 + 5. A negative angle keeps its sign.
            Assert.Equal(expected, angle.ClampAngle(), 9);
        }
    }
}

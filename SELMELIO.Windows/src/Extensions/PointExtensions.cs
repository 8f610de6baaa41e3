/*
 * Vector and angle helpers shared by the ruler controls: degree and radian conversion, angle
 * wrapping, projecting a pointer position onto a ruler edge, distance, and conversion between
 * screen and visual coordinates.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace SELMELIO.Windows.XRuler.Extensions;

public static class PointExtensions
{
    public static Vector ToVector(this Point point)
    {
        return new Vector(point.X, point.Y);
    }

    public static double ToRadians(this double angle)
    {
        return (Math.PI / 180) * angle;
    }

    public static double ToDegree(this double radians)
    {
        return 180.0 / Math.PI * radians;
    }

    public static double ClampAngle(this double angle)
    {
        // C# % keeps the sign of the dividend, so 370 becomes 10 and -370 becomes -10.
        angle %= 360;

        if (angle > 360)
        {
            angle -= 360;
        }
        else if (angle < -360)
        {
            angle += 360;
        }

        return angle;
    }

    /// <summary>
    /// Projects origin onto the line through (0,0) along projectPoint's direction, then subtracts
    /// projectPoint. Vector.AngleBetween returns degrees, which is why the value is converted to
    /// radians. Example: origin (3,4) with projectPoint (2,0) gives an angle of about 53.13°, a
    /// length of 5·cos = 3, and the result (1,0).
    /// </summary>
    public static Point ProjToVector(this Point origin, Point projectPoint)
    {

        Vector v = new Vector(projectPoint.X, projectPoint.Y);
        v.Normalize();

        Vector vec = origin.ToVector();
        double c = Vector.AngleBetween(projectPoint.ToVector(), vec);
        double r = ToRadians(c);

        double l = vec.Length * Math.Cos(r);

        return new Point() { X = v.X * l - projectPoint.X, Y = v.Y * l - projectPoint.Y };
    }

    public static double Distance(this Point p1,Point p2)
    {
        return Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
    }


    public static Point ToScreen(this Point point, Visual relativeTo)
    {
        return relativeTo.PointToScreen(point);
    }
    public static Point ScreenToVisualPoint(this Point point, Visual relativeTo)
    {
        return relativeTo.PointFromScreen(point);
    }
}

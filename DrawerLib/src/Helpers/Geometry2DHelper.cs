using System.Windows;

namespace DrawerLib.Helpers
{
    /// <summary>
    /// Plane geometry on points: where two segments meet, and whether a point lies in a polygon.
    /// </summary>
    public static class Geometry2DHelper
    {
        /// <summary>
        /// Where segment a1-a2 meets segment b1-b2. Returns 1 when they meet (ends included) and
        /// sets intersection; 0 when their lines meet outside the segments; -1 when they are
        /// parallel or one is a point.
        /// </summary>
        public static int GetIntersection(Point a1, Point a2, Point b1, Point b2, out Point intersection)
        {
            intersection = new Point();
            Vector r = a2 - a1;
            Vector s = b2 - b1;
            double denominator = Vector.CrossProduct(r, s);
            if (denominator == 0)
            {
                return -1;
            }
            Vector ab = b1 - a1;
            double t = Vector.CrossProduct(ab, s) / denominator;
            double u = Vector.CrossProduct(ab, r) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1)
            {
                return 0;
            }
            intersection = a1 + t * r;
            return 1;
        }

        /// <summary>
        /// Even-odd rule: a ray from the point to the right crosses the polygon's edges an odd
        /// number of times when the point is inside.
        /// </summary>
        public static bool PointInPolygon(Point point, Point[] polygon)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                if ((polygon[i].Y > point.Y) != (polygon[j].Y > point.Y) &&
                    point.X < (polygon[j].X - polygon[i].X) * (point.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}

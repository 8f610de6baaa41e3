using System;

namespace SELMELIO.ZalreMex.Controls
{
    /// <summary>
    /// Double comparisons for layout values.
    /// </summary>
    public static class DoubleUtil
    {
        private const double DBL_EPSILON = 2.2204460492503131e-016;

        /// <summary>
        /// Whether the two values are equal within a relative error of about 10 ulps.
        /// </summary>
        public static bool AreClose(double value1, double value2)
        {
            if (value1 == value2)
            {
                return true;
            }
            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * DBL_EPSILON;
            double delta = value1 - value2;
            return -eps < delta && eps > delta;
        }

        public static bool IsNaN(double value)
        {
            return double.IsNaN(value);
        }
    }
}

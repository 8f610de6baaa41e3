/*
 * Converts pixel lengths to centimetres and measures the straight-line distance between two
 * points, in integer and double forms.
 */
using System;
using System.Windows;

namespace DrawerLib
{
    public class MathHelper
    {
        //1 公分 = 37.7952755905512 修正值
       public const double Cm = 37.7952755905512;

       /// <summary>
       /// Rounds the pixels before dividing, so 100 gives 100 / 37.795 ≈ 2.6458, shown as "2.6"
       /// with the default format.
       /// </summary>
       public static string ConvertLength(double value,string format= "0.0")
       {
           return (Math.Round(value) / Cm).ToString(format) ?? "";
       }


        /// <summary>
        /// Truncates each side to int before squaring, then truncates the root: (0,0) to (3.9,4.9)
        /// gives sides 3 and 4, and 5.
        /// </summary>
        public static int GetDistance(Point startPoint, Point endPoint)
        {
            var sideOne = (int)Math.Abs(endPoint.X - startPoint.X);
            var sideTwo = (int)Math.Abs(endPoint.Y - startPoint.Y);
            return (int)Math.Sqrt(sideOne * sideOne + sideTwo * sideTwo);
        }

        public static double GetDistanceDouble(Point startPoint, Point endPoint)
        {
            var sideOne = Math.Abs(endPoint.X - startPoint.X);
            var sideTwo = Math.Abs(endPoint.Y - startPoint.Y);
            return (Math.Sqrt(sideOne * sideOne + sideTwo * sideTwo));
        }
    }
}

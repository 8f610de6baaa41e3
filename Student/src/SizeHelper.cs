/*
 * Scales design-time sizes to the primary screen and reports the screen's aspect ratio.
 */
using System.Windows;

namespace Student
{
    public class SizeHelper
    {
        /// <summary>
        /// 根据设计尺寸和目标尺寸计算适配当前分辨率的尺寸，如果设计宽度为fixWidth，目标尺寸是x,y,则转换后的尺寸为（x2,y2），其中x2=x/fixWidth*SystemParameters.PrimaryScreenWidth，y2=x2*y/x。
        /// 设计宽度默认按照1920处理，如果不是此值，请自行设定。
        /// </summary>
        /// <param name="targetWidth"></param>
        /// <param name="targetHeight"></param>
        /// <param name="fixWidth"></param>
        public static Size SetSizeByScreen(double targetWidth, double targetHeight, int fixWidth = 1920)
        {
            // Width scales by the screen width over fixWidth, and height keeps the target's aspect
            // ratio; e.g. 960×540 at fixWidth 1920 on a 1366-wide screen gives 683×384.1875. A
            // zero targetWidth yields non-finite values, not an exception.
            var rate = targetWidth / fixWidth;
            double y = targetHeight / targetWidth;
            var reWidth = SystemParameters.PrimaryScreenWidth * rate;
            var reHeitht = reWidth * y;
            return new Size()
            {
                Width = reWidth,
                Height = reHeitht
            };
        }

        /// <summary>
        /// 获取屏幕宽高方向
        /// </summary>
        /// <returns></returns>
        public static float GetSreenScale()
        {
            System.Windows.Forms.Screen scr = System.Windows.Forms.Screen.PrimaryScreen;
            // Returns height over width of the primary screen's bounds, e.g. 1080/1920 = 0.5625.
            return (float)scr.Bounds.Height / (float)scr.Bounds.Width;
        }
    }
}

using System;
using System.Windows;
using SELMELIO.Models;
using SELMELIO.Windows.Enums;

namespace SELMELIO.Players.Extensions
{
    public static class PlayerExtensions
    {
        /// <summary>
        /// Sizes a player's root to the work area in the given directions, so a player fills the
        /// screen when its settings ask for the normal mode and stays as laid out otherwise.
        /// </summary>
        public static void ApplyMaskAndAdjustSize(this PlayerPara para, FrameworkElement root, SizeType sizeType)
        {
            if (para == null || root == null || para.PlayerMode != PlayerMode.Normal)
            {
                return;
            }
            var area = SystemParameters.WorkArea;
            if (sizeType != SizeType.Height)
            {
                root.Width = area.Width;
            }
            if (sizeType != SizeType.Width)
            {
                root.Height = area.Height;
            }
        }

        /// <summary>
        /// "mm:ss" below an hour, else "hh:mm:ss".
        /// </summary>
        public static string ShortForamt(this TimeSpan time)
        {
            return time.TotalHours >= 1 ? time.ToString(@"hh\:mm\:ss") : time.ToString(@"mm\:ss");
        }

        /// <summary>
        /// The margin's top-left moved by the pointer's move from <paramref name="from"/> to <paramref name="to"/>.
        /// </summary>
        public static Point Relative(this Thickness margin, Point to, Point from)
        {
            return new Point(margin.Left + to.X - from.X, margin.Top + to.Y - from.Y);
        }

        /// <summary>
        /// A margin that places the element's top-left at the point, kept inside its parent.
        /// </summary>
        public static Thickness RoundMarginDouble(this FrameworkElement element, Point topLeft)
        {
            var parent = element.Parent as FrameworkElement;
            double left = topLeft.X, top = topLeft.Y;
            if (parent != null)
            {
                left = Math.Max(0, Math.Min(left, parent.ActualWidth - element.ActualWidth));
                top = Math.Max(0, Math.Min(top, parent.ActualHeight - element.ActualHeight));
            }
            return new Thickness(left, top, 0, 0);
        }
    }
}

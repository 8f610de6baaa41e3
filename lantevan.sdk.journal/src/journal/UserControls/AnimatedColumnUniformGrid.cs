/*
 * A UniformGrid that, once loaded, sets every child to the same width (WidthOfEach) and lays the
 * children out in at most MaxColumnCount columns, with as many rows as needed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace lantevan.sdk.journal.UserControls
{
    public class AnimatedColumnUniformGrid : UniformGrid
    {
        private int _columnCount;

        public AnimatedColumnUniformGrid()
        {
            this.Loaded += new RoutedEventHandler(AnimatedColumnUniformGrid_Loaded);
        }

        public int MaxColumnCount { get { return _columnCount; } set { _columnCount = value; } }

        public double WidthOfEach { get; set; }

        private void AnimatedColumnUniformGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Each child is cast to FrameworkElement, since Width is defined there and not on
            // UIElement.
            foreach (UIElement item in base.Children)
            {
                (item as FrameworkElement).Width = WidthOfEach;
            }
            var count = Math.Min(this.MaxColumnCount, base.Children.Count);
            // A MaxColumnCount of zero or less, or no children, leaves Columns and Rows unchanged;
            // this also keeps the row division below from dividing by zero.
            if (count <= 0)
                return;
            this.Columns = (short)count;
            // Rows round up so a partial last row is kept, e.g. 7 children in 3 columns give 3 rows,
            // not 2.
            this.Rows = (base.Children.Count + count - 1) / count;
        }
    }
}

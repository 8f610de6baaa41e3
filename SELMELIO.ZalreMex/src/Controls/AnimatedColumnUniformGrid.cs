/*
 * A UniformGrid that sets its Columns on every size change to how many cells of WidthOfEach fit in
 * ActualWidth, capped at MaxColumnCount.
 */
using System;
using System.Runtime.CompilerServices;

namespace SELMELIO.ZalreMex.Controls
{
    public class AnimatedColumnUniformGrid : System.Windows.Controls.Primitives.UniformGrid
    {
        private int _columnCount = 0;
        public int MaxColumnCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _columnCount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _columnCount = value;
                // Values below 1, including 0 and negatives, are stored as 1.
                if (_columnCount < 1)
                {
                    _columnCount = 1;
                }
            }
        }

        private double _widthOfEach = 0d;
        public double WidthOfEach
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _widthOfEach;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _widthOfEach = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AnimatedColumnUniformGrid()
        {
            _columnCount = 1;
            this.SizeChanged += new System.Windows.SizeChangedEventHandler(AnimatedColumnUniformGrid_Loaded);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AnimatedColumnUniformGrid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Skipped when there are no children or WidthOfEach is zero, negative or NaN, so the
            // division below never uses a non-positive width.
            if (this.Children.Count == 0 || !(WidthOfEach > 0))
            {
                return;
            }
            // Convert.ToInt16 rounds to the nearest whole number rather than truncating: 500 / 120
            // ≈ 4.17 gives 4, but 550 / 120 ≈ 4.58 gives 5.
            Int16 calcColumns = Convert.ToInt16(ActualWidth / WidthOfEach);
            // With MaxColumnCount 3 and 5 fitting columns, Columns becomes 3.
            Columns = calcColumns >= _columnCount ? _columnCount : calcColumns;
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.Controls
{
    /// <summary>
    /// 区间滑块: a slider whose selected range runs from LowerValue to HigherValue.
    /// </summary>
    public class RangeSlider : Slider
    {
        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(
            "LowerValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RangeSlider)d).SelectionStart = (double)e.NewValue));

        public static readonly DependencyProperty HigherValueProperty = DependencyProperty.Register(
            "HigherValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RangeSlider)d).SelectionEnd = (double)e.NewValue));

        public RangeSlider()
        {
            IsSelectionRangeEnabled = true;
        }

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double HigherValue
        {
            get { return (double)GetValue(HigherValueProperty); }
            set { SetValue(HigherValueProperty, value); }
        }
    }
}

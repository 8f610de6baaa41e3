/*
 * Shows one decimal digit that cycles 0–9 with wraparound through four buttons. The change
 * callback puts the current digit in frontTb and the following digit in backTb, so both texts
 * follow every change to CurrentNumber.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SELMELIO.LedDigital
{
    /// <summary>
    /// ScrollNumberControl.xaml 的交互逻辑
    /// </summary>
    public partial class ScrollNumberControl5 : UserControl
    {

        public static readonly DependencyProperty CurrentNumberProperty = DependencyProperty.Register("CurrentNumber", typeof(int), typeof(ScrollNumberControl5),
           new FrameworkPropertyMetadata(0, new PropertyChangedCallback(ScrollNumberControl_NumberChanaged)));

        public int CurrentNumber
        {
            get { return (int)GetValue(CurrentNumberProperty); }
            set { SetValue(CurrentNumberProperty, value); }
        }


        private static void ScrollNumberControl_NumberChanaged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numberControl = d as ScrollNumberControl5;
            // With CurrentNumber 9, frontTb shows "9" and backTb shows "0".
            numberControl.frontTb.Text = (numberControl.CurrentNumber % 10).ToString();
            numberControl.backTb.Text = (((numberControl.CurrentNumber + 1) % 10)).ToString();
        }

        public ScrollNumberControl5()
        {
            this.InitializeComponent();
            this.Control = this;
        }

        private void BackBtnDown_OnClick(object sender, RoutedEventArgs e)
        {
            if (CurrentNumber >= 0)
            {
                // Adding 10 before the modulo keeps the result non-negative, so 0 becomes
                // (0-1+10)%10 = 9. A negative value fails the guard and is left as is.
                CurrentNumber = (CurrentNumber - 1 + 10) % 10;   //不断地将 值付给 自身引起回调函数的事件

            }

        }

        private void BackBtnUp_OnClick(object sender, RoutedEventArgs e)
        {
            // Wraps upward, so 9 becomes (9+1)%10 = 0.
            CurrentNumber = (CurrentNumber + 1) % 10;

        }

        private void FrontBtnDown_OnClick(object sender, RoutedEventArgs e)
        {
            if (CurrentNumber >= 0)
            {
                CurrentNumber = (CurrentNumber - 1 + 10) % 10;
            }

        }

        private void FrontBtnUp_OnClick(object sender, RoutedEventArgs e)
        {
            CurrentNumber = (CurrentNumber + 1) % 10;

        }
    }
}

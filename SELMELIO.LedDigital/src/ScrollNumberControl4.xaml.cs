/*
 * Holds an integer between 0 and MaxNumber that the user steps by one with the mouse wheel, a
 * left-button drag or a vertical touch swipe. Every input path ends in MoveNumber, which applies
 * the bounds and writes CurrentNumber. The drag and touch handlers share startVector as the
 * reference point recorded on press. For touch, isTouchDownEnable limits a gesture to one step
 * until a new touch-down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.LedDigital.ViewModel;

namespace SELMELIO.LedDigital
{
    /// <summary>
    /// ScrollNumberControl.xaml 的交互逻辑
    /// </summary>
    public partial class ScrollNumberControl4 : UserControl
    {
        private NumberShowModel l;

        /// <summary>
        /// The setter also makes the assigned model the DataContext, so XAML bindings read from it.
        /// </summary>
        public NumberShowModel NumberShowModel
        {
            get { return l; }
            set { l = value; this.DataContext = value; }

        }

        public static readonly DependencyProperty UnitTextProperty = DependencyProperty.Register("UnitText", typeof(string), typeof(ScrollNumberControl4),
            new FrameworkPropertyMetadata("", new PropertyChangedCallback(ScrollNumberControl_UnitTextChanaged)));

        public string UnitText
        {
            get { return (string)GetValue(UnitTextProperty); }
            set { SetValue(UnitTextProperty, value); }
        }

        private static void ScrollNumberControl_UnitTextChanaged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static readonly DependencyProperty CurrentNumberProperty = DependencyProperty.Register("CurrentNumber", typeof(int), typeof(ScrollNumberControl4),
            new FrameworkPropertyMetadata(0, new PropertyChangedCallback(ScrollNumberControl_NumberChanaged)));

        public int CurrentNumber
        {
            get { return (int)GetValue(CurrentNumberProperty); }
            set { SetValue(CurrentNumberProperty, value); }
        }


        private static void ScrollNumberControl_NumberChanaged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #region 设置最大值
        /// <summary>
        /// MaxNumber defaults to 2 and is the inclusive upper bound MoveNumber checks.
        /// </summary>
        public static readonly DependencyProperty MaxNumberProperty = DependencyProperty.Register("MaxNumber", typeof(int), typeof(ScrollNumberControl4),
           new FrameworkPropertyMetadata(2, new PropertyChangedCallback(ScrollNumberControl_NumberChanaged2)));

        public int MaxNumber
        {
            get { return (int)GetValue(MaxNumberProperty); }
            set { SetValue(MaxNumberProperty, value); }
        }

        private static void ScrollNumberControl_NumberChanaged2(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        public ScrollNumberControl4()
        {
            this.InitializeComponent();
            this.Control = this;
        }

        #region 滚轮滚动事件
        private void StackPanel_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive Delta steps up; zero or negative Delta steps down.
            if (e.Delta > 0)
            {
                MoveNumber(true);
            }
            else
            {
                MoveNumber(false);
            }
        }
        #endregion

        #region 鼠标移动  鼠标左键按下
        //鼠标按下点坐标
        private Vector startVector = new Vector(0, 0);
        private static object MoveLocker = new object();

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var ve = e.GetPosition(this);
            Vector targetVe = Point.Subtract(ve, new Point(startVector.X, startVector.Y));
            // The squared distance must exceed 100, meaning a move of more than 10 units in any
            // direction; (6,9) gives 36+81=117 and triggers. Direction depends only on the sign of
            // Y, so a pure sideways move of (12,0) also triggers and steps down.
            if (targetVe.LengthSquared > 10 * 10)
            {
                MoveNumber(targetVe.Y < 0);
                // Moving the start point to the current position makes each further stretch of
                // more than 10 units in one continuous drag count as another step.
                startVector = Point.Subtract(e.GetPosition(this), new Point(0, 0));
            }
        }

        private void StackPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press point that the drag distance in PreviewMouseMove is measured from.
            startVector = Point.Subtract(e.GetPosition(this), new Point(0, 0));
        }
        #endregion

        /// <summary>
        /// Steps that would leave 0..MaxNumber are dropped, with no wrap; with MaxNumber 2 and
        /// CurrentNumber 2, stepping up leaves 2.
        /// </summary>
        private void MoveNumber(bool isUp)
        {
            int target = CurrentNumber + (isUp ? 1 : -1);
            if (target >= 0 && target <= MaxNumber)
            {
                CurrentNumber = target;
            }
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the text resets the value directly to 0, bypassing MoveNumber.
            CurrentNumber = 0;
        }

        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            return;
        }

        private void UserControl_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Extra touch-downs during an active gesture are ignored, so the first start point is
            // kept.
            if (isTouchDownEnable) { return; }
            //保存数据
            startVector.X = e.GetTouchPoint(this).Position.X;
            startVector.Y = e.GetTouchPoint(this).Position.Y;
            isTouchDownEnable = true;
        }
        private bool isTouchDownEnable = false;
        private void UserControl_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            isTouchDownEnable = false;
        }

        private void UserControl_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            if (isTouchDownEnable == false) { return; }
            // Only vertical distance counts, and it must be strictly greater than 10.
            if (Math.Abs(e.GetTouchPoint(this).Position.Y - startVector.Y) > 10.0)
            {
                // A finger moving upward (smaller Y) steps up.
                if (startVector.Y > e.GetTouchPoint(this).Position.Y)
                {
                    MoveNumber(true);
                }
                else
                    MoveNumber(false);
                // Clearing the flag means one touch gives at most one step; further movement is
                // ignored until the next touch-down.
                isTouchDownEnable = false;
            }
        }
    }
}

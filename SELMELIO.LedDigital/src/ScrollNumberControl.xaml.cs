/*
 * A WPF user control that scrolls a panel of digits, stackPanel, inside a Canvas by one 26-unit
 * row for each mouse-wheel notch. UnitText, CurrentNumber and MaxNumber are dependency properties,
 * and of these only MaxNumber is read by the scrolling logic, where it limits how far the panel
 * can move down. The wheel handler picks a direction from the sign of Delta and calls MoveNumber.
 * MoveNumber sets the Canvas bottom offset to its new target at once, then starts a thread that
 * replays the move in ten frames through the Dispatcher. A static lock shared by every instance
 * makes these frame threads run one after another.
 */
using SELMELIO.LedDigital.ViewModel;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SELMELIO.LedDigital
{
    /// <summary>
    /// ScrollNumberControl.xaml 的交互逻辑
    /// </summary>
    public partial class ScrollNumberControl : UserControl
    {

        /// <summary>
        /// Holds the model exposed by NumberShowModel. It is created with the control, so the
        /// getter returns an instance even before anything is set.
        /// </summary>
        private NumberShowModel m = new NumberShowModel();
        public NumberShowModel NumberShowModel
        {
            get { return m; }
            set { m = value; }
        }

        private Vector startVector;

        /// <summary>
        /// Because this lock is static, it serializes the frame threads of every
        /// ScrollNumberControl instance, not just this one. A second wheel move waits until the
        /// previous ten frames finish.
        /// </summary>
        private static object MoveLocker = new object();

        private bool isTouchDownEnable;

        /// <summary>
        /// 单位文本属性
        /// </summary>
        public static readonly DependencyProperty UnitTextProperty = DependencyProperty.Register("UnitText", typeof(string), typeof(ScrollNumberControl), new FrameworkPropertyMetadata("℃", new PropertyChangedCallback(ScrollNumberControl_UnitTextChanaged)));

        /// <summary>
        /// 文本内容更改
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ScrollNumberControl_UnitTextChanaged(object d, DependencyPropertyChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// 单位文本
        /// </summary>
        public string UnitText
        {
            // Defaults to the degree-Celsius sign ℃.
            get { return (string)GetValue(UnitTextProperty); }
            set { SetValue(UnitTextProperty, value); }
        }
        /// <summary>
        /// 当前数值属性
        /// </summary>
        public static readonly DependencyProperty CurrentNumberProperty = DependencyProperty.Register("CurrentNumber", typeof(int), typeof(ScrollNumberControl),new FrameworkPropertyMetadata(0,new PropertyChangedCallback(ScrollNumberControl_NumberChanaged)));


        /// <summary>
        /// 当数值响应更改
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ScrollNumberControl_NumberChanaged(object d, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// 当前数值
        /// </summary>
        public int CurrentNumber {
            // Defaults to 0. MoveNumber neither reads nor updates it, so scrolling leaves this
            // value unchanged.
            get { return (int)GetValue(CurrentNumberProperty); }
            set { SetValue(CurrentNumberProperty, value); }
        }


        /// <summary>
        /// 最大数值属性
        /// </summary>
        public static readonly DependencyProperty MaxNumberProperty = DependencyProperty.Register("MaxNumber", typeof(int), typeof(ScrollNumberControl), new FrameworkPropertyMetadata(5, new PropertyChangedCallback(ScrollNumberControl_NumberChanaged2)));

        /// <summary>
        /// 当数值响应更改
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ScrollNumberControl_NumberChanaged2(object d, DependencyPropertyChangedEventArgs e)
        {
             
        }

        /// <summary>
        /// 最大数值
        /// </summary>
        public int MaxNumber
        {
            // Defaults to 5. MoveNumber turns it into the down-scroll limit of MaxNumber * 26
            // units.
            get { return (int)GetValue(MaxNumberProperty); }
            set { SetValue(MaxNumberProperty, value); }
        }







        /// <summary>
        /// InitializeComponent loads the XAML that creates stackPanel, the element MoveNumber
        /// moves.
        /// </summary>
        public ScrollNumberControl()
        {


            InitializeComponent();


 

        }
        /// <summary>
        /// 侦测到鼠标输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The value from Delta is the distance the mouse was rotated since
            // the previous WheelEvent which changed the mouse wheel amount.
            if (e.Delta < 0)
            {
                 // A negative Delta, from rolling toward the user, lowers the panel. A Delta of
                 // exactly zero matches neither test and does nothing.
                 MoveNumber(false);
            }
            if (e.Delta > 0)
            {
                 MoveNumber(true);
            }
        }

        private void StackPanel_PreviewMouseMove(object sender, MouseEventArgs e)
        {
         
        }

        private void StackPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           
        }


        /// <summary>
        /// Moves stackPanel one 26-unit row by changing its Canvas bottom offset, then animates the
        /// change. Moving up is allowed only while the offset stays at or below 0. Moving down is
        /// allowed only while the new offset's magnitude stays under MaxNumber * 26.
        /// </summary>
        private void MoveNumber(bool isUp)
        {
            int passTime = 0;
            double step = 0;
            if (passTime ==0)
            {
                if (isUp)
                {
                    // From -26, the test gives -26 + 26 = 0, which passes, so the panel rises to
                    // 0. From 0, the test gives 26, which fails, so the panel stays put and step
                    // remains 0.
                    if (Canvas.GetBottom(stackPanel) + 26 <= 0)
                    {
                        Canvas.SetBottom(stackPanel, Convert.ToInt32(Canvas.GetBottom(stackPanel) + 26));
                        step = 2.6;
                    }
                    else
                    {
                        // Rewrites the current offset rounded to a whole number by
                        // Convert.ToInt32, leaving step at 0.
                        Canvas.SetBottom(stackPanel, Convert.ToInt32(Canvas.GetBottom(stackPanel)));
                    }
 
                }
                else
                {

                    // With the default MaxNumber of 5, the limit is 130. Moving down from 0 gives
                    // -26, -52, -78 and -104; from -104 the check sees 130, which is not less than
                    // 130, so the panel stops there.
                    if (Math.Abs(Canvas.GetBottom(stackPanel) - 26) < MaxNumber * 26)
                    {
                        Canvas.SetBottom(stackPanel, Convert.ToInt32(Canvas.GetBottom(stackPanel) - 26));
                        step = -2.6;
                    }
                    else
                    {

                        Canvas.SetBottom(stackPanel, Convert.ToInt32(Canvas.GetBottom(stackPanel)));
                    }

                }
                // target is read after the jump, so the panel already sits at its end position
                // before the thread starts. The first frame then sets it back 9 steps, or 23.4
                // units, from target.
                double target = Canvas.GetBottom(stackPanel);
                Thread thread = new Thread(new ThreadStart(() =>
                {

                    lock (MoveLocker)
                    {
                        for (int i = 0; i < 10; i++)
                        {
                            // Dispatcher.Invoke blocks until the UI thread applies the frame, so i
                            // still holds this iteration's value when the lambda reads it.
                            Dispatcher.Invoke(new Action(() =>
                           {
                               if (i == 9)
                               {
                                   passTime = 0;
                               }
                               // Ten steps of 2.6 cover the row of the jump above, ending at its
                               // target; at a limit the step is 0 and nothing moves.
                               Canvas.SetBottom(stackPanel, target - step * (9 - i));
               
                           }));
                            // Ten 10 ms sleeps make each move last about 100 ms plus dispatch
                            // time.
                            Thread.Sleep(10);
                        }
                    }

                }));
                // A new thread is created for each move and ends after its tenth frame.
                thread.Start();
                passTime = 1;
            }

        }

 
        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }




        /// <summary>
        /// The touch handlers, like the left-button and mouse-move ones, take no action, so the
        /// mouse wheel, through MoveNumber, is the only input that moves the digits.
        /// </summary>
        private void UserControl_PreviewTouchDown(object sender, TouchEventArgs e)
        {
        }

        private void UserControl_PreviewTouchUp(object sender, TouchEventArgs e)
        {

        }

        private void UserControl_PreviewTouchMove(object sender, TouchEventArgs e)
        {
           
        }
    }
}

/*
 * Runs two one-second clocks on a single view model that the window binds to: mTimer steps the
 * Hour, Minute and Second fields up or down, and mTimerCountdown steps the HourCountDown,
 * MinuteCountDown and SecondCountDown fields down. Each start button builds a fresh
 * System.Timers.Timer for its own clock and stops the other clock. The reset buttons stop their
 * own timer and zero its values. Both Elapsed handlers run on thread-pool threads and carry or
 * borrow between the fields; when a limit is reached they stop their timer and show a message.
 * Switching mode with the tabs, or closing the window, stops both timers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SELMELIO.LedDigital.ViewModel;
using System.Timers;
 
using System.Windows.Input;
 


namespace SELMELIO.LedDigital
{
    /// <summary>
    /// TimerWindow3.xaml 的交互逻辑
    /// </summary>
    public partial class TimerWindow3 : Window
    {
        /// <summary>
        /// The only view model. It is set as DataContext, so the display follows the fields that
        /// both Elapsed handlers change.
        /// </summary>
        private TimerViewModel timerViewModel;
        public EventHandler WhenTimerEndedHandler; 
        public TimerWindow3()
        {
            InitializeComponent();
            
            root = this;

            // SystemParameters reports device-independent units, so this maximizes only on primary
            // screens 1024 units wide or narrower.
            if (SystemParameters.PrimaryScreenWidth <= 1024)
            {
                WindowState = System.Windows.WindowState.Maximized;
            }

            timerViewModel = new TimerViewModel();
            DataContext = timerViewModel;
            // The timers tick on their own threads, so closing the window stops them.
            Closed += (s, e) => StopTimer();
        }

        /// <summary>
        /// Set to null by reset, so the next start builds a new timer; StopTimer leaves the
        /// reference in place.
        /// </summary>
        Timer mTimer;
        /// <summary>
        /// Kept separately from mTimer so the two clocks keep their own values; starting one pauses
        /// the other.
        /// </summary>
        Timer mTimerCountdown;
        bool mIsPlaying;
        /// <summary>
        /// 倒计时定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MTimerCountdown_Elapsed(object sender, ElapsedEventArgs e)
        {

            // Borrowing uses 60 and then counts down at once, so 1:00:00 becomes 0:60:00, then
            // 0:59:60, then 0:59:59 within one tick.
            if (timerViewModel.HourCountDown > 0
                    || timerViewModel.MinuteCountDown > 0 || timerViewModel.SecondCountDown > 0)
            {
                
                if (timerViewModel.HourCountDown > 0)
                {
                    if (timerViewModel.MinuteCountDown <= 0)
                    {
                        timerViewModel.MinuteCountDown = 60;
                        timerViewModel.HourCountDown--;
                    }
                }

                if (timerViewModel.MinuteCountDown > 0)
                {
                    if (timerViewModel.SecondCountDown <= 0)
                    {
                        timerViewModel.SecondCountDown = 60;
                        timerViewModel.MinuteCountDown--;
                    }
                }

                if (timerViewModel.SecondCountDown > 0)
                {
                    timerViewModel.SecondCountDown--;
                }
                

                 
            }
            else
            {
                
                // The timer is stopped before the blocking message box, so later ticks cannot
                // raise more boxes while this one is open.
                ResetCountDown();
                MessageBox.Show("倒计时已结束!", "提示", MessageBoxButton.OK, MessageBoxImage.Information);

              
            }
            
        }

        /// <summary>
        /// When false, start resumes counting up from the current values. When true, start loads
        /// the snc1 to snc3 values and mTimer counts down.
        /// </summary>
        bool isScal = false;


        /// <summary>
        /// 正计时定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {



            if (!isScal)
            {
                
                // Counting up is capped at 23:59:59. The inner test sends exactly that value to
                // the stop branch.
                if (timerViewModel.Hour < 24)

                {
                     
                    


                    if ((timerViewModel.Hour < 23 || timerViewModel.Minute < 59 || timerViewModel.Second < 59))
                    {
                        // Full carry, for example 01:59:59 becomes 02:00:00. Hour 23 is excluded
                        // because 23:59:59 never gets this far.
                        if (timerViewModel.Hour < 23 && timerViewModel.Minute == 59 && timerViewModel.Second == 59)
                        {
                            timerViewModel.Minute = 0;
                            timerViewModel.Hour++;
                            timerViewModel.Second = 0;
                        }
                        else if (timerViewModel.Minute < 59 && timerViewModel.Second == 59)
                        {
                            timerViewModel.Minute++;
                            timerViewModel.Second = 0;
                        }
                        else
                        {
                            timerViewModel.Second++;
                        } 
                    


                    }
                    else    
                    {
                        // Stops both timers first, so the blocking message box is shown once and
                        // not on every later tick.
                        StopTimer();
                        MessageBox.Show("计时已结束!", "提示", MessageBoxButton.OK, MessageBoxImage.Information);

                    }
                }
            }
            else
            {
                if (timerViewModel.Hour >= 0)
                {
                    if ((timerViewModel.Hour > 0 || timerViewModel.Minute > 0 || timerViewModel.Second > 0))
                    {
                        // Borrow from the hour, for example 1:00:00 becomes 0:59:59.
                        if (timerViewModel.Hour > 0 && timerViewModel.Minute == 0 && timerViewModel.Second == 0)
                        {
                            timerViewModel.Minute = 59;
                            timerViewModel.Hour--;
                            timerViewModel.Second = 59;
                        }
                        else if (timerViewModel.Hour >= 0 && timerViewModel.Minute >= 0 && timerViewModel.Second == 0)
                        {
                            timerViewModel.Minute--;
                            timerViewModel.Second = 59;
                        }
                        else
                        {
                            timerViewModel.Second--;
                        }


                    }
                    else
                    {
                        // Reached at 0:00:00. Stopping before the message keeps a single box on
                        // screen.
                        StopTimer();
                        MessageBox.Show("计时已结束!", "提示", MessageBoxButton.OK, MessageBoxImage.Information);

                    }
                }
            }
        }

        /// <summary>
        /// 停止计时器 外部调用
        /// </summary>
        public void StopTimer()
        {
            if (mTimer != null)
            {
                // Unhooking the handler as well as stopping means a tick already queued on the
                // thread pool cannot change the fields afterwards.
                mTimer.Elapsed -= mTimer_Elapsed;
                mTimer.Enabled = false;
                mTimer.Stop();
            }

            if (mTimerCountdown != null)
            {
                mTimerCountdown.Elapsed -= MTimerCountdown_Elapsed;
                mTimerCountdown.Enabled = false;
                mTimerCountdown.Stop();
            }
        }
        // 最大化
        public void MaxSize()
        {
            // Only a minimized window is restored to maximized; a window in the normal state is
            // left as it is.
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Maximized;
            }
           
        }

        /// <summary>
        /// 窗体拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // check guards the call.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
 

        /// <summary>
        /// Gives the WPF baseline of 96 device-independent units per inch, whatever the real
        /// display.
        /// </summary>
        public static double GetDpiSafe()
        {
            return 96;
        }

        /// <summary>
        /// Resets only the count-up clock; the countdown clock and its values are left alone.
        /// </summary>
        private void btn_reset_Click(object sender, RoutedEventArgs e)
        {
            
            if (mTimer != null)
            {
                mTimer.Elapsed -= mTimer_Elapsed;
                mTimer.Enabled = false;
                mTimer.Stop();
            }
            timerViewModel.Hour = 0;
            timerViewModel.Minute = 0;
            timerViewModel.Second = 0;
            // Nulling the field makes the next start skip its stop step and build a new timer.
            mTimer = null;
             
        }

        private void btn_start_Click(object sender, RoutedEventArgs e)
        {
            
            if (!isScal)
            {
                // Each start stops any timer from an earlier start before building a new one, so
                // pressing start twice leaves only one timer ticking the fields.
                if (mTimer != null)
                {
                    mTimer.Elapsed -= mTimer_Elapsed;
                    mTimer.Stop();
                }
                // Hour, Minute and Second are not cleared here, so a restart after a pause
                // continues from the shown time.
                mTimer = new Timer();
                mTimer.Interval = 1000;
                mTimer.Elapsed += mTimer_Elapsed;
                mTimer.Enabled = true;
                mTimer.Start();

                // Pausing the countdown clock leaves its handler attached and its values kept, so
                // its start button resumes from them.
                if (mTimerCountdown != null)
                {
                    mTimerCountdown.Stop();
                }
            }
            else
            {
                
                // Copies the picker values in whole units.
                timerViewModel.Hour =snc1.CurrentNumber;
                timerViewModel.Minute = snc2.CurrentNumber;
                timerViewModel.Second = snc3.CurrentNumber;
                 
                // Counting down starts from the copied values. The first tick after one second
                // shows one second less.
                mTimer = new Timer();
                mTimer.Interval = 1000;
                mTimer.Elapsed += mTimer_Elapsed;
                mTimer.Enabled = true;
                mTimer.Start();

                if (mTimerCountdown != null)
                {
                    mTimerCountdown.Stop();
                }
            }
        }

        /// <summary>
        /// Delegates to the same teardown that runs when the countdown reaches zero.
        /// </summary>
        private void btn_countDown_reset_Click(object sender, RoutedEventArgs e)
        {
            ResetCountDown();
        }

        private void ResetCountDown()
        {
            if (mTimerCountdown != null)
            {
                mTimerCountdown.Elapsed -= MTimerCountdown_Elapsed;
                mTimerCountdown.Enabled = false;
                mTimerCountdown.Stop();
            }
            // Zeroes the countdown through the view model's countdown member and not through the
            // three separate fields.
            timerViewModel.countdown = TimeSpan.FromSeconds(0);
            // A null field tells the next countdown start that there is no old timer to unhook.
            mTimerCountdown = null;
        }

        private void btn_countDown_start_Click(object sender, RoutedEventArgs e)
        {
           
                // Removing the handler from an earlier timer keeps only one timer ticking the
                // countdown fields when start is pressed twice.
                if (mTimerCountdown != null)
                {
                    mTimerCountdown.Elapsed -= MTimerCountdown_Elapsed;
                    mTimerCountdown.Stop();
                }
                mTimerCountdown = new Timer();
                mTimerCountdown.Interval = 1000;
                mTimerCountdown.Elapsed += MTimerCountdown_Elapsed;
                mTimerCountdown.Enabled = true;
                mTimerCountdown.Start();

                // Only stops the count-up clock; its handler stays attached and its values are
                // kept for a later start.
                if (mTimer != null)
                {
                    mTimer.Stop();
                }
            
        }
 

        /// <summary>
        /// 时间选择切换
        /// </summary>
        private void tb_countUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            // Stopping both clocks first means neither keeps ticking in the background while the
            // other mode's buttons are shown.
            StopTimer();
            // The two selection backgrounds and the two button pairs are switched opposite each
            // other, so only the chosen mode's controls are visible.
            grid_IsShowCountUpSelectBg.Visibility = System.Windows.Visibility.Visible;
            grid_IsShowCountdownSelectBg.Visibility = System.Windows.Visibility.Hidden;
            btn_reset.Visibility = System.Windows.Visibility.Visible;
            btn_start.Visibility = System.Windows.Visibility.Visible;
            btn_countDown_reset.Visibility = System.Windows.Visibility.Hidden;
            btn_countDown_start.Visibility = System.Windows.Visibility.Hidden;
        }

        private void tb_countdown_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mirrors the count-up tab: both clocks are stopped, then the countdown controls are
            // shown and the count-up ones hidden.
            StopTimer();
            grid_IsShowCountdownSelectBg.Visibility = System.Windows.Visibility.Visible;
            grid_IsShowCountUpSelectBg.Visibility = System.Windows.Visibility.Hidden;
            btn_reset.Visibility = System.Windows.Visibility.Hidden;
            btn_start.Visibility = System.Windows.Visibility.Hidden;
            btn_countDown_reset.Visibility = System.Windows.Visibility.Visible;
            btn_countDown_start.Visibility = System.Windows.Visibility.Visible;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only enables btn_change; this window gives it no click handling.
            btn_change.IsEnabled = true;
        }

     

        private void btn_scale_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}

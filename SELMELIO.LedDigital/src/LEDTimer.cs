/*
 * Provides a WPF control with two one-second timers: a stopwatch that counts CountUpDigital up and
 * a countdown that counts CountdownDigital down, both stored on a TimerViewModel taken from the
 * control's resources. Each System.Timers.Timer raises Elapsed on its own thread and changes only
 * the view model value. The button handlers start and stop those timers, relabel and recolour
 * buttons, and turn twinkling of the LED displays on or off. One mIsPlaying flag is shared by both
 * modes. StopTimer lets calling code halt whichever mode is running, and WhenTimerEndedHandler
 * reports when a running countdown is stopped from its start button.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;
using System.IO;
using System.Windows.Media;

namespace SELMELIO.LedDigital
{
    public partial class LEDTimer : UserControl
    {
        /// <summary>
        /// Raised with EventArgs.Empty only when a running countdown is stopped through
        /// btn_countDown_start. Reaching zero on its own and the reset paths do not raise it. A
        /// null value means no listener, and it is checked before the call.
        /// </summary>
        public EventHandler WhenTimerEndedHandler;

        /// <summary>
        /// Bound view model holding both displayed times and the countdown's starting value; every
        /// handler changes the displays only through it.
        /// </summary>
        private SELMELIO.LedDigital.ViewModel.TimerViewModel mTimerViewModel;
        private System.Timers.Timer mTimer;        
        private System.Timers.Timer mTimerCountdown;
        /// <summary>
        /// True while either timer runs. Both modes read and write this one flag, so StopTimer uses
        /// tb_countUp to pick which reset to run.
        /// </summary>
        private bool mIsPlaying;


        public LEDTimer()
        {
            this.InitializeComponent();
           
            // Looked up after InitializeComponent, which loads the XAML resources. A missing key
            // or a different type makes this cast throw.
            mTimerViewModel = (SELMELIO.LedDigital.ViewModel.TimerViewModel)this.Resources["viewModel"];

            // Neither timer is started here. Each is started only by its own start button and then
            // ticks every 1000 ms.
            mTimer = new System.Timers.Timer();
            mTimer.Elapsed += new System.Timers.ElapsedEventHandler(mTimer_Elapsed);
            mTimer.Interval = 1000;

            mTimerCountdown = new System.Timers.Timer();
            mTimerCountdown.Elapsed += new System.Timers.ElapsedEventHandler(MTimerCountdown_Elapsed);
            mTimerCountdown.Interval = 1000;
        }

        /// <summary>
        /// Runs on a timer thread once per second. Zero is checked before subtracting, so the bell
        /// comes one tick after the display reaches zero: starting at 3 s, the ticks at 1, 2 and 3
        /// s show 2, 1 and 0, and the fourth tick rings and stops.
        /// </summary>
        private void MTimerCountdown_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (mTimerViewModel.CountdownDigital.Ticks == 0) //如果到時間了
            {
                // Marshals to the UI thread because this branch changes button controls.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //播放鈴聲
                    string basePath=  System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location);                    
                    // bell.wav is looked up next to the assembly. If it is absent, no sound plays
                    // and the button keeps its colour, but the countdown still stops and is
                    // relabelled.
                    if (File.Exists( basePath + @"\bell.wav"))
                    {
                        System.Media.SoundPlayer soundPlay = new System.Media.SoundPlayer(basePath + @"\bell.wav");
                        // SoundPlayer.Play returns at once and plays in the background, so
                        // stopping the timer is not held up by the sound.
                        soundPlay.Play();
                        btn_countDown_start.Background = new SolidColorBrush(Colors.DarkGray);
                    }
                    mIsPlaying = false;                
                    mTimerCountdown.Stop();

                    btn_countDown_start.Content = "開始";
                }));
            }
            else
            {
                mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Subtract(TimeSpan.FromSeconds(1));
            }
        }

        /// <summary>
        /// Adds one second per tick with no upper limit; only the reset or a second start press
        /// sets it back to zero.
        /// </summary>
        void mTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            mTimerViewModel.CountUpDigital = mTimerViewModel.CountUpDigital.Add(TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// 正數
        /// </summary>
        private void tb_countUp_Click(object sender, RoutedEventArgs e)
        {
            // Choosing a mode unchecks the other toggle and shows gridMask, which stays visible
            // until btnOk_Click hides it.
            this.tb_countdown.IsChecked = false;
            this.gridMask.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 倒數
        /// </summary>
        private void tb_countdown_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.tb_countUp.IsChecked = false;
            this.gridMask.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 正數的 reset
        /// </summary>
        public void btn_reset_Click(object sender, RoutedEventArgs e)
        {
            // Clears the stopwatch and ends led_countUp's twinkling; it does not touch the
            // countdown value or its timer.
            mTimerViewModel.CountUpDigital = TimeSpan.Zero;
            mTimer.Stop();
            mIsPlaying = false;
            this.btn_start.Content = "開始";
            this.btn_reset.Background = new SolidColorBrush(Colors.DarkGray);

            mTimer.Stop();
            led_countUp.StopTwinkler();
        }

        /// <summary>
        /// 正數的 開始
        /// </summary>
        public void btn_start_Click(object sender, RoutedEventArgs e)
        {
            // The first press counts on from the current CountUpDigital. The second press zeroes
            // it, stops the timer and sets led_countUp twinkling, which only btn_reset_Click ends.
            if (mIsPlaying == false)
            {
                mTimer.Start();
                mIsPlaying = true;
                this.btn_start.Content = "結束";
                this.btn_reset.Background = new SolidColorBrush (Colors.LawnGreen);
            }
            else
            {
                mTimerViewModel.CountUpDigital = TimeSpan.Zero;
                mTimer.Stop();
                mIsPlaying = false;
                btn_start.Content = "開始";                
                btn_reset.Background = new SolidColorBrush(Colors.DarkGray);                

                led_countUp.TwinklerStart();
            }
        }

        /// <summary>
        /// 倒數的 重置
        /// </summary>
        private void btn_countDown_reset_Click(object sender, RoutedEventArgs e)
        {
            mTimerCountdown.Stop();
            mIsPlaying = false;
            mTimerViewModel.CountdownDigital = TimeSpan.Zero;
            this.btn_countDown_start.Content = "開始";  
            this.btn_countDown_start.Background = new SolidColorBrush(Colors.DarkGray);
            this.led_counddown.StopTwinkler();
        }

        /// <summary>
        /// 倒數的 開始
        /// </summary>
        private void btn_countDown_start_Click(object sender, RoutedEventArgs e)
        {
            if (mIsPlaying == false)
            {
                if (mTimerViewModel.CountdownDigital.Ticks >= 0)
                {                    
                    this.btn_countDown_start.Content = "結束";
                    mTimerCountdown.Start();
                    mIsPlaying = true;
                    // Keeps the value the countdown started from, since CountdownDigital itself is
                    // counted down to zero.
                    mTimerViewModel.CountDownBackup = mTimerViewModel.CountdownDigital;

                    this.btn_countDown_start.Background = new SolidColorBrush(Colors.LawnGreen);

                }                
            }
            else
            {                
                // Stopping by hand zeroes the value and sets led_counddown twinkling until the
                // countdown reset clears it, then notifies WhenTimerEndedHandler.
                this.btn_countDown_start.Content = "開始";
                mTimerCountdown.Stop();
                mIsPlaying = false;
                mTimerViewModel.CountdownDigital = TimeSpan.Zero;

                this.btn_countDown_start.Background = new SolidColorBrush(Colors.DarkGray);
                this.led_counddown.TwinklerStart();

                if (WhenTimerEndedHandler != null)
                {
                    WhenTimerEndedHandler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The add buttons have no upper limit. Each adds its amount to the current value, even
        /// while the countdown is running.
        /// </summary>
        private void btn_add10Min_Click(object sender, RoutedEventArgs e)
        {
            mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Add(TimeSpan.FromMinutes(10));
        }

        private void btn_addMin_Click(object sender, RoutedEventArgs e)
        {
            mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Add(TimeSpan.FromMinutes(1));
          
        }

        private void btn_add10Sec_Click(object sender, RoutedEventArgs e)
        {
            mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Add(TimeSpan.FromSeconds(10));            
        }

        private void btn_addSec_Click(object sender, RoutedEventArgs e)
        {
            mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Add(TimeSpan.FromSeconds(1));
        }

        private void btn_30Sec_Click(object sender, RoutedEventArgs e)
        {
            mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Add(TimeSpan.FromSeconds(30));
        }
        private void btn_60Sec_Click(object sender, RoutedEventArgs e)
        {
            mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Add(TimeSpan.FromSeconds(60));
        }
        private void btn_300Sec_Click(object sender, RoutedEventArgs e)
        {
            mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Add(TimeSpan.FromSeconds(300));
        }

        private void btn_minus10Min_Click(object sender, RoutedEventArgs e)
        {
            // Subtracts only when at least 10 minutes remain, so 10:00 goes to 0:00 but 9:59 is
            // left unchanged.
            if (mTimerViewModel.CountdownDigital.Ticks >= TimeSpan.FromMinutes(10).Ticks)
            {
                mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Subtract(TimeSpan.FromMinutes(10));
            }
        }

        private void btn_minusMin_Click(object sender, RoutedEventArgs e)
        {
            if (mTimerViewModel.CountdownDigital.Ticks >= TimeSpan.FromMinutes(1).Ticks)
            {
                mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Subtract(TimeSpan.FromMinutes(1));
            }
        }

        private void btn_minus10Sec_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the minute buttons, this uses a strict comparison: at exactly 10 s nothing is
            // subtracted, and the one-second button is needed to reach zero.
            if (mTimerViewModel.CountdownDigital.Ticks > TimeSpan.FromSeconds(10).Ticks)
            {
                mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Subtract(TimeSpan.FromSeconds(10));
            }
        }

        private void btn_minusSec_Click(object sender, RoutedEventArgs e)
        {
            // Stops at zero, so the minus buttons never make CountdownDigital negative.
            if (mTimerViewModel.CountdownDigital.Ticks > 0)
            {
                mTimerViewModel.CountdownDigital = mTimerViewModel.CountdownDigital.Subtract(TimeSpan.FromSeconds(1));
            }
        }

        /// <summary>
        /// Only hides the mode-selection mask; the timers are not affected.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.gridMask.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// 單純的關閉 timer (給程式呼叫的)
        /// </summary>
        public void StopTimer()
        {
            // Hides the mask first, then resets only if a timer is running. IsChecked is a
            // nullable bool, so a null or false count-up toggle sends control to the countdown
            // reset, which does not raise WhenTimerEndedHandler.
            btnOk_Click(null, null);
            if (mIsPlaying)
            {
                if (this.tb_countUp.IsChecked == true)
                {
                    this.btn_reset_Click(null, null);
                }
                else
                {
                    this.btn_countDown_reset_Click(null, null);
                }
            }
        }
    }
}

/*
 * Lets the user step the hours, minutes and seconds of a countdown held in WinStopWatchVM.Current
 * by holding buttons down. A press records the button's name and starts a 250 ms timer. Every tick
 * after the first moves the matching field by one, until release stops the timer. Hours wrap
 * within 0–99, and minutes and seconds within 0–59.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ObroRo
{
    public partial class ucCountDown : UserControl
    {
        /// <summary>
        /// Shared by every button wired to these handlers; only one press is tracked at a time.
        /// </summary>
        DispatcherTimer LongPressTimer = new DispatcherTimer();
        /// <summary>
        /// Ticks since the current press, reset on each press.
        /// </summary>
        int LongPressCount = 0;
        /// <summary>
        /// Must equal one of the case labels in timeCycle, otherwise ticks change nothing.
        /// </summary>
        string CurrentLongPressBtn = "";
        public ucCountDown()
        { 
            InitializeComponent();
            LongPressTimer.Tick += timeCycle;
            // With 250 ms, the first change lands about 500 ms after the press, then repeats four
            // times a second.
            LongPressTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);        
        }
               

        public void timeCycle(object sender, EventArgs e)
        {
            LongPressCount = LongPressCount + 1;            
            // Skipping the first tick means a short press changes nothing here: a 300 ms press
            // sees one tick, with count 1.
            if(LongPressCount > 1)
            {
                switch (CurrentLongPressBtn)        //LongPress 버튼 구분
                {
                    case "HourUp":                                          
                        // Wraps upward from 99 to 0, while HourDown wraps from 0 back to 99.
                        if (WinStopWatchVM.Current.HourCountDown == 99)
                            WinStopWatchVM.Current.HourCountDown = 0;
                        else
                            WinStopWatchVM.Current.HourCountDown = WinStopWatchVM.Current.HourCountDown + 1;                        
                        break;
                    case "HourDown":                        
                        if (WinStopWatchVM.Current.HourCountDown == 0)                        
                            WinStopWatchVM.Current.HourCountDown = 99;
                        else
                            WinStopWatchVM.Current.HourCountDown = WinStopWatchVM.Current.HourCountDown - 1;
                        break;
                    case "MinuteUp":                        
                        // Minutes and seconds wrap between 59 and 0 the same way, in both
                        // directions.
                        if (WinStopWatchVM.Current.MinuteCountDown == 59)                        
                            WinStopWatchVM.Current.MinuteCountDown = 0;
                        else
                            WinStopWatchVM.Current.MinuteCountDown = WinStopWatchVM.Current.MinuteCountDown + 1;
                        break;
                    case "MinuteDown":
                        if (WinStopWatchVM.Current.MinuteCountDown == 0)
                            WinStopWatchVM.Current.MinuteCountDown = 59;
                        else
                            WinStopWatchVM.Current.MinuteCountDown = WinStopWatchVM.Current.MinuteCountDown - 1;
                        break;
                    case "SecondUp":
                        if (WinStopWatchVM.Current.SecondCountDown == 59)
                            WinStopWatchVM.Current.SecondCountDown = 0;
                        else
                            WinStopWatchVM.Current.SecondCountDown = WinStopWatchVM.Current.SecondCountDown + 1;
                        break;
                    case "SecondDown":      
                        if(WinStopWatchVM.Current.SecondCountDown == 0)
                            WinStopWatchVM.Current.SecondCountDown = 59;
                        else
                            WinStopWatchVM.Current.SecondCountDown = WinStopWatchVM.Current.SecondCountDown - 1;
                        break;
                
                }      

            }
        }

        private void Btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            // Assumes the sender is a Button; its x:Name picks the case that timeCycle runs.
            CurrentLongPressBtn = (sender as Button).Name;          //LongPressTimer.tick 시 구분을 위해
            LongPressCount = 0;
            LongPressTimer.Start();
        }

        private void Btn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the repeat; the name and count stay as they are until the next press resets
            // them.
            LongPressTimer.Stop();
        }

    }












}

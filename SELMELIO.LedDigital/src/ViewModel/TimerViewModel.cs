/*
 * Keeps a countdown and a count-up as TimeSpans, and ToDigitalValue mirrors each one into hh:mm:ss
 * text whenever it is set. A separate countdown is stored as three integers behind the countdown
 * property. The constructor collapses both readouts and builds three rows of TimerNumber cells:
 * two for hours and six each for minutes and seconds. IsEnabled later pushes its flag into every
 * cell already in those rows, and IsShowCountUp drives CountUpVisibility. The countdown property
 * writes HourCountDown, MinuteCountDown and SecondCountDown, but apart from that the spans and the
 * integer fields do not update one another.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using SELMELIO.Models;

namespace SELMELIO.LedDigital.ViewModel
{
    /// <summary>
    /// Holds the trip countdown and drive-time values and the hour, minute and second digit rows
    /// the readout binds to. Only the LED values, the count-up visibility and the hour, minute and
    /// second fields raise change notification; a view bound to the others only sees values present
    /// when it reads them.
    /// </summary>
    public class TimerViewModel:BaseModel
    {
        /// <summary>
        /// Both texts start as 00:00:00, matching the zero spans below, so the LED shows zeros
        /// before any span is set.
        /// </summary>
        private string mCountdownDigitalValue = "00:00:00";
        private string mCountUpDigitalValue = "00:00:00";
        private TimeSpan countdownDigital = TimeSpan.FromSeconds(0);//行程倒计时时间
        private TimeSpan countUpDigital = TimeSpan.FromSeconds(0);//行车值
        /// <summary>
        /// Both flags start true while the constructor collapses both readouts, so flag and
        /// visibility differ until IsShowCountUp is assigned. IsShowCountdown's setter does not
        /// touch CountdownVisibility.
        /// </summary>
        private bool mIsShowCountUp = true;
        private bool mIsShowCountdown = true;

        private Visibility mCountdownVisibility = System.Windows.Visibility.Visible;
        private Visibility mCountUpVisibility = System.Windows.Visibility.Visible;
        private bool mIsEnabled = true;

        /// <summary>
        /// 时间单位小时数据
        /// </summary>
        private ObservableCollection<TimerNumber> timerHourNumbers = new ObservableCollection<TimerNumber>();
        /// <summary>
        /// 时间单位分钟数据
        /// </summary>
        private ObservableCollection<TimerNumber> timerMiniteNumbers = new ObservableCollection<TimerNumber>();
        /// <summary>
        /// 时间单位秒数据
        /// </summary>
        private ObservableCollection<TimerNumber> timerSecondNumbers = new ObservableCollection<TimerNumber>();
      
        public Visibility CountdownVisibility
        {
            get { return mCountdownVisibility; }
            private set
            {
                
                // Unlike CountUpVisibility, this setter raises no notification.
                mCountdownVisibility = value;
            
            }
        }

        public Visibility CountUpVisibility
        {
            get { return mCountUpVisibility; }
            private set
            {
                mCountUpVisibility = value;
                OnPropertyChanged();
            }
        }



        private static TimerViewModel _instance;
        private static object _syncObj;

        public static TimerViewModel Instance
        {
            get
            {
                return _instance;
            }
        }

        static TimerViewModel()
        {
            _syncObj = new object();
        }

        public TimerViewModel()
        {
            // These calls override the Visible field defaults. IsShowCountUp later decides the
            // count-up visibility.
            CountdownVisibility = System.Windows.Visibility.Collapsed;
            CountUpVisibility = System.Windows.Visibility.Collapsed;
            // Runs after the field initializers, so IsEnabled is already true when the cells copy
            // it and every cell starts enabled.
            IniTimerNumberData();
      
        }

        /// <summary>
        /// 初始化时间数据
        /// </summary>
        void IniTimerNumberData()
        {
            // Clearing first means a second call rebuilds the rows instead of appending to them.
            TimerHourNumbers.Clear();
            TimerMiniteNumbers.Clear();
            TimerSecondNumbers.Clear();
            // Builds two hour cells numbered 0 and 1, and both switch branches build the same
            // cell. UnitTextOpacity keeps TimerNumber's default of 0, so the H letter starts at
            // opacity 0 while M and S are set to 1.
            for (int i = 0; i < 2; i++)
            {
                TimerNumber tempTimerNumber = null;
                switch (i)
                {
                    case 1:
                        tempTimerNumber = new TimerNumber() { Number = i, Opacity = 1, UnitText = "H", IsEnabled = this.IsEnabled };
                        TimerHourNumbers.Add(tempTimerNumber);
                        break;
                    default:
                        tempTimerNumber = new TimerNumber() { Number = i, Opacity = 1, UnitText = "H", IsEnabled = this.IsEnabled };
                        TimerHourNumbers.Add(tempTimerNumber);
                        break;
                }
            }

            // Builds six minute cells numbered 0 to 5 with the M letter at opacity 1. The i == 1
            // cell does not take this.IsEnabled and keeps TimerNumber's own default of true.
            for (int i = 0; i < 6; i++)
            {
                TimerNumber tempTimerNumber = null;
                switch (i)
                {
                    case 1:
                        tempTimerNumber = new TimerNumber() { Number = i, Opacity = 1, UnitText = "M", UnitTextOpacity = 1 };
                        TimerMiniteNumbers.Add(tempTimerNumber);
                        break;
                    default:
                        tempTimerNumber = new TimerNumber() { Number = i, IsEnabled = this.IsEnabled, Opacity = 1, UnitText = "M", UnitTextOpacity = 1 };
                        TimerMiniteNumbers.Add(tempTimerNumber);
                        break;
                }
            }

            // Builds six second cells numbered 0 to 5, and both branches copy this.IsEnabled.
            for (int i = 0; i < 6; i++)
            {
                TimerNumber tempTimerNumber = null;
                switch (i)
                {
                    case 1:
                        tempTimerNumber = new TimerNumber() { Number = i, IsEnabled = this.IsEnabled, Opacity = 1, UnitText = "S", UnitTextOpacity = 1 };
                        TimerSecondNumbers.Add(tempTimerNumber);
                        break;
                    default:
                        tempTimerNumber = new TimerNumber() { Number = i, IsEnabled = this.IsEnabled, Opacity = 1, UnitText = "S", UnitTextOpacity = 1 };
                        TimerSecondNumbers.Add(tempTimerNumber);
                        break;
                }
            }
        }

        public string CountdownDigitalValue
        {
            get { return mCountdownDigitalValue; }
            private set
            {
                mCountdownDigitalValue = value;
                OnPropertyChanged();
            }
        }

        public string CountUpDigitalValue
        {
            get { return mCountUpDigitalValue; }
            private set
            {
                mCountUpDigitalValue = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否显示行车计时器
        /// </summary>
        public bool IsShowCountUp 
        {
            get { return mIsShowCountUp; }
            set
            {
                mIsShowCountUp = value;
                // Goes through the CountUpVisibility setter, which raises the notification that
                // this setter does not raise itself.
                CountUpVisibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示行程倒计时
        /// </summary>
        public bool IsShowCountdown
        {
            get { return mIsShowCountdown; }
            private set
            {
                mIsShowCountdown = value;
            }
        }
   

        public TimeSpan CountdownDigital
        {
            get { return countdownDigital; }
            set
            {
                countdownDigital = value;
                // Keeps the text in step with the span, and the text setter raises the
                // notification. The three countdown integers are left unchanged.
                CountdownDigitalValue = ToDigitalValue(value);
            }
        }


        public TimeSpan CountUpDigital
        {
            get { return countUpDigital; }
            set
            {
                countUpDigital = value;
                // Works the same way as CountdownDigital. Hour, Minute and Second stay as they
                // were.
                CountUpDigitalValue = ToDigitalValue(value);
            }
        }


        /// <summary>
        /// 是否使用模糊数字
        /// </summary>
        public bool IsEnabled
        {
            get { return mIsEnabled; }
            set
            {
                // Copies the flag into each cell currently in the three rows. Cells in rows
                // swapped in later through the collection setters keep whatever flags they already
                // had.
                mIsEnabled = value;
                foreach (TimerNumber timerNumber in TimerHourNumbers)
                {
                    timerNumber.IsEnabled = mIsEnabled;
                }

                foreach (TimerNumber timerNumber in TimerMiniteNumbers)
                {
                    timerNumber.IsEnabled = mIsEnabled;
                }

                foreach (TimerNumber timerNumber in TimerSecondNumbers)
                {
                    timerNumber.IsEnabled = mIsEnabled;
                }
            }
        }

        /// <summary>
        /// 时间单位小时数据
        /// </summary>
        public ObservableCollection<TimerNumber> TimerHourNumbers
        {
            get { return timerHourNumbers; }
            set
            {
               
                // Replaces the row reference without notification and without applying IsEnabled
                // to the new cells. The same holds for the minute and second rows.
                timerHourNumbers = value;
            }
        }

        /// <summary>
        /// 时间单位分钟数据
        /// </summary>
        public ObservableCollection<TimerNumber> TimerMiniteNumbers
        {
            get { return timerMiniteNumbers; }
            set
            {
               
                timerMiniteNumbers = value;
            }
        }

        /// <summary>
        /// 时间单位秒数据
        /// </summary>
        public ObservableCollection<TimerNumber> TimerSecondNumbers
        {
            get { return timerSecondNumbers; }
            set
            {
            
                timerSecondNumbers = value;
            }
        }

        /// <summary>
        /// The LED text of a span, hours:minutes:seconds.
        /// </summary>
        private static string ToDigitalValue(TimeSpan value)
        {
            // Hours come from truncated TotalHours, so days fold into hours and can exceed two
            // digits: 1 day 2 h 3 min 4 s gives 26:03:04, and 100 h gives 100:00:00. A negative
            // span keeps minus signs in the parts, so -90 s gives 00:-01:-30.
            return string.Format("{0:00}:{1:00}:{2:00}", (int)value.TotalHours, value.Minutes, value.Seconds);
        }

        /// <summary>
        /// The countdown as it was when it was started.
        /// </summary>
        public TimeSpan CountDownBackup { get; set; }

        private int hour;
        private int minute;
        private int second;
        private int hourCountDown;
        private int minuteCountDown;
        private int secondCountDown;

        /// <summary>
        /// 正计时的时、分、秒
        /// </summary>
        public int Hour
        {
            get { return hour; }
            // The count-up parts raise notification on each set but are not derived from
            // CountUpDigital, so they are set separately.
            set { hour = value; OnPropertyChanged(); }
        }

        public int Minute
        {
            get { return minute; }
            set { minute = value; OnPropertyChanged(); }
        }

        public int Second
        {
            get { return second; }
            set { second = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 倒计时的时、分、秒
        /// </summary>
        public int HourCountDown
        {
            get { return hourCountDown; }
            set { hourCountDown = value; OnPropertyChanged(); }
        }

        public int MinuteCountDown
        {
            get { return minuteCountDown; }
            set { minuteCountDown = value; OnPropertyChanged(); }
        }

        public int SecondCountDown
        {
            get { return secondCountDown; }
            set { secondCountDown = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The countdown as one span; setting it sets HourCountDown, MinuteCountDown and SecondCountDown.
        /// </summary>
        public TimeSpan countdown
        {
            // The TimeSpan constructor normalizes out-of-range parts, so minutes 90 with hours and
            // seconds 0 reads back as 01:30:00. Fractions of a second are not kept.
            get { return new TimeSpan(HourCountDown, MinuteCountDown, SecondCountDown); }
            set
            {
                // Days fold into the hour field, so 1 day 2 h 3 min 4 s sets 26, 3 and 4 and reads
                // back as the same span. A negative span gives negative parts in each field.
                HourCountDown = (int)value.TotalHours;
                MinuteCountDown = value.Minutes;
                SecondCountDown = value.Seconds;
            }
        }
    }
}

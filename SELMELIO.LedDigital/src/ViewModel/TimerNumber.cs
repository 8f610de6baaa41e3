/*
 * Holds one digit cell of the time readout: its number, the number's opacity, a unit letter with
 * its own opacity, and an enabled flag that TimerViewModel copies into each cell it owns.
 */
using SELMELIO.Models;

namespace SELMELIO.LedDigital.ViewModel
{
    public class TimerNumber : BaseModel
    {
        private int number;//当前数字
        /// <summary>
        /// These defaults give a fully opaque number and an empty unit letter at opacity 0 until a
        /// caller sets them.
        /// </summary>
        private double opacity = 1;//透明度
        private double unitTextOpacity = 0;//单位透明度
        private string unitText = "";//时分秒单位

        /// <summary>
        /// 数字Ａ
        /// </summary>
        public int Number
        {
            get { return number; }
            set
            {
                // Takes any int, with no check that it fits a single digit.
                number = value;
            }
        }

        /// <summary>
        /// Number数值显示范围内的透明度
        /// </summary>
        public double Opacity//number属性的透明度
        {
            get { return opacity; }
            set
            {
                opacity = value;
                
            }
        }

        /// <summary>
        /// 单位文字的透明度
        /// </summary>
        public double UnitTextOpacity
        {
            get
            {
                return unitTextOpacity;
            }
            set
            {
                unitTextOpacity = value;
            }
        }


        /// <summary>
        /// 单位文字文本(H,M,S)
        /// </summary>
        public string UnitText 
        {
            get { return unitText; }
            set
            {
                
                unitText = value;
            }
        }

    private bool mIsEnabled =true;
        /// <summary>
        /// 时间单位是否显示为模糊数字
        /// </summary>
        public new bool IsEnabled
	{
            get { return mIsEnabled; }
            set
            {
                // Stores the flag only and raises no notification, so a view already showing this
                // cell sees a changed flag only when it reads the value again.
                mIsEnabled = value;
               
            }
	}

    }
}

/*
 * Holds the values an LED number readout reads: a unit label, five integer places, five text
 * values each paired with an opacity, and a maximum and a current value. No setter raises change
 * notification, so a bound view sees new values only when it reads the properties again. The text
 * and opacity pairs can be set only from inside this class, and MaxNumber and CurrentNumber only
 * from code in the same assembly. The remaining properties can be read and written by any caller.
 */
using SELMELIO.Models;

namespace SELMELIO.LedDigital.ViewModel
{
    /// <summary>
    /// 用于显示数字的模型
    /// </summary>
    public class NumberShowModel:BaseModel
    {
        /// <summary>
        /// Starts as KM, so a readout shows that unit until UnitText is assigned.
        /// </summary>
        private string unitText="KM";
        /// <summary>
        /// The five places take any int with no range check, so a value such as 12 or -1 is stored
        /// as given rather than split or clamped.
        /// </summary>
        private int number1 ;//数值
        private int number2;
        private int number3;
        private int number4;
        private int number5;


        /// <summary>
        /// 紧接着的数字
        /// </summary>
        private string firstNumber;
        /// <summary>
        /// The text values are null until set, unlike the integer places, which start at 0.
        /// </summary>
        private string secondNumber;
        private string thirdNumber;
        private string fourNumber;
        private string fiveNumber;
        /// <summary>
        /// The opacities start at 0.0, which WPF renders fully transparent when bound to an Opacity
        /// property.
        /// </summary>
        private double firstOpacity;
      
        private double secondOpacity;
      
        private double thirdOpacity;
       
        private double fourOpacity;
       
        private double fiveOpacity;
      
        /// <summary>
        /// Unit文本
        /// </summary>
        public string UnitText
        {
            get { return this.unitText; }
            set
            {
                // Stores the label only and does not check for null or empty text.
                this.unitText = value;
               
            }
        }
         
        /// <summary>
        /// 十万级
        /// </summary>
        public int Number1
        {
            get { return number1; }
            set
            {
                // Nothing in this class derives the places from CurrentNumber. A value such as 123
                // has to be split into places by whoever sets them.
                number1 = value;
               
            }
        }

        /// <summary>
        /// 万级
        /// </summary>
        public int Number2
        {
            get { return number2; }
            set
            {
                number2 = value;
              
            }
        }

        /// <summary>
        /// 千级
        /// </summary>
        public int Number3
        {
            get { return number3; }
            set
            {
                number3 = value;
               
            }
        }

        /// <summary>
        /// 百级
        /// </summary>
        public int Number4
        {
            get { return number4; }
            set
            {
                number4 = value;
               
            }
        }

        /// <summary>
        /// 十级
        /// </summary>
        public int Number5
        {
            get { return number5; }
            set
            {
                number5 = value;
         
            }
        }
        
        /// <summary>
        /// 显示状况模式下前一个数据，即Number1的前一个数据
        /// </summary>
        public string FirstNumber
        {
            get { return firstNumber; }
            // Only members of this class can assign the text values. The same holds for the four
            // that follow and for all five opacities.
            private set
            {
                firstNumber = value;
            }
        }

        /// <summary>
        ///  显示状况模式下前二个数据，即Number2的前一个数据
        /// </summary>
        public string SecondNumber
        {
            get { return secondNumber; }
            private set
            {
                secondNumber = value;
            }
        }

        /// <summary>
        /// 即Number3的前一个数据
        /// </summary>
        public string ThirdNumber
        {
            get { return thirdNumber; }
            private set
            {
                thirdNumber = value;
            }
        }

        /// <summary>
        /// 显示状况模式下前四个数据，即Number4的前一个数据
        /// </summary>
        public string FourNumber
        {
            get { return fourNumber; }
            private set
            {
                fourNumber = value;
            }
        }

        /// <summary>
        /// 显示状况模式下前五个数据，即Number5的前一个数据
        /// </summary>
        public string FiveNumber
        {
            get { return fiveNumber; }
            private set
            {
                fiveNumber = value;
            }
        }

        /// <summary>
        /// 显示前一个数的透明度
        /// </summary>
        public double FirstOpacity
        {
            get { return firstOpacity; }
            private set
            {
                firstOpacity = value;
            }
        }

        /// <summary>
        ///  显示前二个数的透明度
        /// </summary>
        public double SecondOpacity
        {
            get { return secondOpacity; }
            private set
            {
                secondOpacity = value;
            }
        }

        /// <summary>
        /// 显示前三个数的透明度
        /// </summary>
        public double ThirdOpacity
        {
            get { return thirdOpacity; }
            private set
            {
                thirdOpacity = value;
            }
        }

        /// <summary>
        /// 显示前四个数的透明度
        /// </summary>
        public double FourOpacity
        {
            get { return fourOpacity; }
            private set
            {
                fourOpacity = value;
            }
        }

        /// <summary>
        /// 显示前五个数的透明度
        /// </summary>
        public double FiveOpacity
        {
            get { return fiveOpacity; }
            private set
            {
                fiveOpacity = value;
            }
        }

        /// <summary>
        /// Starts at 0, and nothing here ties it to CurrentNumber, so CurrentNumber may exceed it.
        /// </summary>
        private int maxNumber;
        /// <summary>
        /// 模拟数据生成最大值
        /// </summary>
        public int MaxNumber
        {
            get { return maxNumber; }
            internal set
            {
        
                maxNumber = value;
            }
        }

        private int currentNumber;
        /// <summary>
        /// 模拟动态当前速度值
        /// </summary>
        public int CurrentNumber
        {
            get { return currentNumber; }
            // Accepts any int, including values above MaxNumber or below zero, because nothing
            // here clamps it.
            internal set
            {
                currentNumber = value;
            }
        }

       
    }

}

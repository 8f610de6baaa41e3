using System.Windows;
using Xceed.Wpf.Toolkit;

namespace SELMELIO.ZalreMex.View.CustomControl
{
    /// <summary>
    /// 带错误信息的水印输入框: a watermark text box that also carries an error text for its input.
    /// </summary>
    public class WatermarkTextBoxWithErrorInfo : WatermarkTextBox
    {
        public static readonly DependencyProperty ErrorInfoProperty = DependencyProperty.Register(
            "ErrorInfo", typeof(string), typeof(WatermarkTextBoxWithErrorInfo), new PropertyMetadata(null));

        public string ErrorInfo
        {
            get { return (string)GetValue(ErrorInfoProperty); }
            set { SetValue(ErrorInfoProperty, value); }
        }
    }
}

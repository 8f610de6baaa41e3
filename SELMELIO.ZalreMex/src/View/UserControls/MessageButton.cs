using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// 消息按钮: a button that shows a count of unread messages beside its content.
    /// </summary>
    public class MessageButton : Button
    {
        /// <summary>
        /// A string with default "0"; nothing here checks that it is a number.
        /// </summary>
        public static readonly DependencyProperty NumberProperty = DependencyProperty.Register(
            "Number", typeof(string), typeof(MessageButton), new PropertyMetadata("0"));

        /// <summary>
        /// Hidden by default: the count keeps its layout space but is not seen until shown.
        /// </summary>
        public static readonly DependencyProperty ShowNumberProperty = DependencyProperty.Register(
            "ShowNumber", typeof(Visibility), typeof(MessageButton), new PropertyMetadata(Visibility.Hidden));

        public string Number
        {
            get { return (string)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        public Visibility ShowNumber
        {
            get { return (Visibility)GetValue(ShowNumberProperty); }
            set { SetValue(ShowNumberProperty, value); }
        }
    }
}

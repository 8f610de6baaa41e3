using System.Windows;
using System.Windows.Controls;

namespace Student
{
    /// <summary>
    /// The text box of MyTxtBox's template (part "txtConfi"); IsOpenList opens the history list
    /// under it.
    /// </summary>
    public class ConfidentialTxtBox : TextBox
    {
        public static readonly DependencyProperty IsOpenListProperty =
            DependencyProperty.Register("IsOpenList", typeof(bool), typeof(ConfidentialTxtBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsOpenList
        {
            get { return (bool)GetValue(IsOpenListProperty); }
            set { SetValue(IsOpenListProperty, value); }
        }
    }
}

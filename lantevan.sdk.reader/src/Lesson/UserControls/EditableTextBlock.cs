using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.sdk.reader.Lesson.UserControls
{
    /// <summary>
    /// A text (a group's name) that a double click turns into a box to type a new one; Enter or
    /// leaving the box ends it and reports the old and new text, Escape gives it up.
    /// </summary>
    public class EditableTextBlock : ContentControl
    {
        public delegate void ReInputCompletedHandler(object sender, string oldText, string newText);

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(EditableTextBlock), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        private readonly TextBlock mTextBlock = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        private TextBox mTextBox;

        public EditableTextBlock()
        {
            Content = mTextBlock;
        }

        public event ReInputCompletedHandler ReInputCompleted;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EditableTextBlock)d).mTextBlock.Text = e.NewValue as string;
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (mTextBox != null)
            {
                return;
            }
            mTextBox = new TextBox { Text = Text };
            mTextBox.KeyDown += TextBox_KeyDown;
            mTextBox.LostFocus += (s, a) => EndInput(true);
            Content = mTextBox;
            mTextBox.Focus();
            mTextBox.SelectAll();
            e.Handled = true;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                EndInput(e.Key == Key.Enter);
                e.Handled = true;
            }
        }

        private void EndInput(bool accept)
        {
            if (mTextBox == null)
            {
                return;
            }
            string oldText = Text;
            string newText = mTextBox.Text;
            mTextBox = null;
            Content = mTextBlock;
            if (accept && !string.IsNullOrWhiteSpace(newText) && newText != oldText)
            {
                Text = newText;
                ReInputCompleted?.Invoke(this, oldText, newText);
            }
        }
    }
}

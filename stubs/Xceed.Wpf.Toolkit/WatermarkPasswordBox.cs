// Stand-in for Xceed.Wpf.Toolkit (the Extended WPF Toolkit, not served by any registry here):
// the watermark password box, with the members this code base uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A text box that keeps what is typed as Password, shows a bullet for
    /// each character, and shows Watermark while it is empty.
    /// </summary>
    public class WatermarkPasswordBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(WatermarkPasswordBox), new PropertyMetadata(null, (d, e) => ((UIElement)d).InvalidateVisual()));

        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register(
            "Password", typeof(string), typeof(WatermarkPasswordBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((WatermarkPasswordBox)d).OnPasswordChanged()));

        public static readonly RoutedEvent PasswordChangedEvent = EventManager.RegisterRoutedEvent(
            "PasswordChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WatermarkPasswordBox));

        private bool masking;

        public WatermarkPasswordBox()
        {
            TextChanged += OnTextChanged;
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value ?? string.Empty); }
        }

        /// <summary>Raised after Password changed, by typing or by code.</summary>
        public event RoutedEventHandler PasswordChanged
        {
            add { AddHandler(PasswordChangedEvent, value); }
            remove { RemoveHandler(PasswordChangedEvent, value); }
        }

        private void OnPasswordChanged()
        {
            ShowMask();
            RaiseEvent(new RoutedEventArgs(PasswordChangedEvent, this));
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (masking)
            {
                return;
            }
            // Typed characters replace their bullets in the password at the caret.
            var password = Password;
            foreach (var change in e.Changes)
            {
                var removed = System.Math.Min(change.RemovedLength, System.Math.Max(0, password.Length - change.Offset));
                password = password.Remove(System.Math.Min(change.Offset, password.Length), removed)
                    .Insert(System.Math.Min(change.Offset, password.Length - removed), Text.Substring(change.Offset, change.AddedLength));
            }
            Password = password;
            InvalidateVisual();
        }

        private void ShowMask()
        {
            var caret = CaretIndex;
            masking = true;
            Text = new string('●', Password.Length);
            masking = false;
            CaretIndex = System.Math.Min(caret, Text.Length);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            WatermarkText.Draw(dc, this, string.IsNullOrEmpty(Password) ? Watermark : null);
        }
    }
}

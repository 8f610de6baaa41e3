/*
 * Feedback form kept as one shared window. A radio button picks the feedback type, typing clears
 * the last error, and the send button is enabled only when a type is chosen and the text is not
 * blank. Sending passes the type, text, phone and mail fields to FeedbackApi.FeedbackAdd, closes
 * the window on success and otherwise shows the returned error message.
 */
using System.Windows;
using System.Windows.Controls;
using Rostrum.Controls;
using Rostrum.Entity;
using Rostrum.Util.HttpEngine;

namespace SystemPlugin
{
    /// <summary>
    /// FeedbackWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FeedBackWindow : Window
    {

        private static FeedBackWindow window;

        /// <summary>
        /// Shows the window, the open one when there is one.
        /// </summary>
        public static void ShowWindow()
        {
            // IsLoaded is false once the window has been closed, so a closed instance is replaced
            // rather than shown again.
            if (window == null || !window.IsLoaded)
                window = new FeedBackWindow();
            window.Show();
            window.Activate();
        }
        public FeedBackWindow()
        {
            this.InitializeComponent();

        }

        private string selectedType;

        private void close_btnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void OnFeedBackTypeSelected(object sender, RoutedEventArgs e)
        {
            // The chosen button's content text becomes the type sent with the feedback.
            selectedType = (sender as RadioButton).Content?.ToString();
            CheckInput();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ErrTips.Text = string.Empty;
            CheckInput();
        }

        /// <summary>
        /// The feedback can be sent once a type is chosen and some text written.
        /// </summary>
        private void CheckInput()
        {
            BtnLogin.IsEnabled = selectedType != null && !string.IsNullOrWhiteSpace(feedback.Text);
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            string errMsg;
            if (FeedbackApi.FeedbackAdd(selectedType, feedback.Text, feedbackphone.Text, feedbackeamil.Text, out errMsg))
                Close();
            else
                ErrTips.Text = errMsg;
        }

    }
}

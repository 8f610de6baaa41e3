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
        /// <summary>
        /// Hosts a feedback form with a type choice and text, phone and email boxes declared in its
        /// XAML.
        /// </summary>
        public FeedBackWindow()
        {
            this.InitializeComponent();

        }

        private void close_btnClick(object sender, RoutedEventArgs e)
        {
        }
        private void OnFeedBackTypeSelected(object sender, RoutedEventArgs e)
        {
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

    }
}

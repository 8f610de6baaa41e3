/*
 * Reading area of the textbook view that reports pointer entry with true and exit with false
 * through OnMouseEnterOrLeave, but only while contentControl is set.
 */
using SELMELIO.OsInfo;
using lantevan.sdk.reader.Common;
using lantevan.sdk.utility.View;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 课本阅读核心区域
    /// </summary>
    public partial class TextbookCore : UserControl
    {
        /// <summary>
        /// Invoked with ?.Invoke, so leaving it unassigned is harmless.
        /// </summary>
        public Action<bool> OnMouseEnterOrLeave;

        private ContentControl contentControl = null;

        public TextbookCore()
        {
            InitializeComponent();

            this.Loaded += TextbookCore_Loaded;
        }

        private void TextbookCore_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void controller_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.contentControl != null)
            {
                OnMouseEnterOrLeave?.Invoke(true);
            }
        }

        private void controller_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.contentControl != null)
            {
                OnMouseEnterOrLeave?.Invoke(false);
            }
        }

        private void controller_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }
    }
}

/*
 * Code-behind for a view that brings the native host window of a text box to the foreground
 * whenever keyboard focus moves into that text box, and records a tracker key point when its popup
 * opens.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.WinAPI;
using lantevan.sdk.reader.Enums;
using lantevan.sdk.reader.Lesson.Extensions;

namespace lantevan.sdk.reader.Lesson.Prepare.Views
{
    public partial class EmbedResMainView
    {
        public EmbedResMainView()
        {
            InitializeComponent();
            PreviewGotKeyboardFocus += EmbedResMainView_PreviewGotKeyboardFocus;
            DesignerProperties.GetIsInDesignMode(this);
        }
        private void EmbedResMainView_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Only controls deriving from TextBoxBase, such as TextBox and RichTextBox, trigger
            // the call; other focus targets are ignored.
            if (!(e.NewFocus is TextBoxBase textBox)) return;

            if (PresentationSource.FromVisual(textBox) is System.Windows.Interop.HwndSource p)
            {
                WinApi.SetForegroundWindow(p.Handle);
            }
        }

        private void Popup_OnOpened(object sender, System.EventArgs e)
        {
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickthedirectorybutton, null);
        }
    }
}

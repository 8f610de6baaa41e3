/*
 * Lets the user edit one CommentProperty through a small dialog. InitData stores the property,
 * fills the thickness and opacity boxes and the colour swatch, and for text annotation types plays
 * a storyboard that hides the thickness option. The change handlers are attached only afterwards,
 * through a dispatched call, so the initial text assignments fire none of them. From then on each
 * valid edit, arrow click or colour pick writes into the stored property and raises
 * OnPropertyChanged. Closing the window drops both callbacks.
 */
using lantevan.sdk.reader.TextbookUtils.PdfComment;
using SELMELIO.WinAPI;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace lantevan.sdk.reader.View.PdfComment
{
    /// <summary>
    /// Interaction logic for PdfCommentSettingWin.xaml
    /// </summary>
    public partial class PdfCommentSettingWin : Window
    {
        /// <summary>
        /// Set by InitData, which must run before any handler fires, because every handler writes
        /// through this field.
        /// </summary>
        private CommentProperty mCurProperty;

        public Action OnPropertyChanged;
        public Action OnSetDefault;

        public PdfCommentSettingWin()
        {
            InitializeComponent();
        }

        public void InitData(CommentProperty prop, string annotType)
        {
            mCurProperty = prop;
            this.txtThickness.Text = mCurProperty.Thickness.ToString();
            this.txtOpacity.Text = mCurProperty.Opacity.ToString();
            rectColor.Background = new SolidColorBrush(mCurProperty.Color);
            // IndexOf returns -1 when annotType is not in CommentType.TextTypes, so only text
            // annotation types hide thickness.
            if (CommentType.TextTypes.IndexOf(annotType) >= 0)
            {
                // TryFindResource gives null when the resource is missing, and then the thickness
                // option simply stays visible.
                var style = TryFindResource("HideThicknessOption") as Storyboard;
                if (style != null)
                {
                    style.Begin();
                }
            }

            // Queued rather than run inline, so the Text assignments above are made before any
            // TextChanged handler is attached.
            Dispatcher.BeginInvoke((Action)(() => 
                {
                    this.InitEvent();
                }),DispatcherPriority.Send);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Clearing the callbacks means a close stops any further notifications reaching the
            // owner.
            OnPropertyChanged = null;
            OnSetDefault = null;
        }

        private void InitEvent()
        {
            txtOpacity.TextChanged += TxtOpacity_TextChanged;

            txtThickness.TextChanged += TxtThickness_TextChanged;

            // Checked fires only when the box becomes checked, so unchecking calls nothing.
            chkSetDefault.Checked += Default_Checked;
        }

        private void Default_Checked(object sender, RoutedEventArgs e)
        {
            OnSetDefault?.Invoke();
        }

        private void Titlebar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region property event
        private void TxtThickness_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value = 0;
            // Empty or non-numeric text is ignored, and the previous thickness is kept until the
            // text parses.
            bool isSuccess = int.TryParse(this.txtThickness.Text, out value);
            if (!isSuccess)
                return;
            this.mCurProperty.Thickness = (Int16)value;
            OnPropertyChanged?.Invoke();
        }
        private void NumButtonUP_Click(object sender, RoutedEventArgs e)
        {
            int value = 0;
            bool isSuccess = int.TryParse(this.txtThickness.Text, out value);
            // Keeps thickness at or below 12: 5 becomes 6, while 12 stays 12.
            if (!isSuccess || value >= 12)
                return;
            value += 1;
            // Setting Text also raises TxtThickness_TextChanged, which stores the same value and
            // invokes the callback as well.
            this.txtThickness.Text = value.ToString();
            // Selecting the text lets the next keystroke replace the number.
            txtThickness.SelectAll();
            this.mCurProperty.Thickness = (Int16)value;
            OnPropertyChanged?.Invoke();
        }

        private void NumButtonDown_Click(object sender, RoutedEventArgs e)
        {
            int value = 0;
            bool isSuccess = int.TryParse(this.txtThickness.Text, out value);
            // Keeps thickness at or above 1: 1 stays 1, while 4 becomes 3.
            if (!isSuccess || value <= 1)
                return;
            value -= 1;
            this.txtThickness.Text = value.ToString();
            txtThickness.SelectAll();
            this.mCurProperty.Thickness = (Int16)value;
            OnPropertyChanged?.Invoke();
        }

        private void TxtOpacity_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value = 0;
            bool isSuccess = int.TryParse(this.txtOpacity.Text, out value);
            if (!isSuccess)
                return;
            mCurProperty.Opacity = (Int16)value;
            OnPropertyChanged?.Invoke();
        }

        private void Color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SELMELIO.Windows.ScreenColorPicker.ScreenColorPickerDialog screenColorPickerDialog = new SELMELIO.Windows.ScreenColorPicker.ScreenColorPickerDialog();
            screenColorPickerDialog.SelectedColor = mCurProperty.Color;
            // ShowDialog returns a nullable bool, and only an explicit true applies the picked
            // colour.
            bool? one = screenColorPickerDialog.ShowDialog();
            if (one != true)
                return;

            mCurProperty.Color = screenColorPickerDialog.SelectedColor;
            rectColor.Background = new SolidColorBrush(mCurProperty.Color);
            OnPropertyChanged?.Invoke();
        }

        #endregion
    }
}

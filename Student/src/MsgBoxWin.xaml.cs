/*
 * A message dialog whose buttons are built in code: ShowInformation adds one confirm button, while
 * ShowConfirm adds cancel then confirm and can show a second message line. Either can also show an
 * image. A button click stores Yes or No in result, raises CloseEvent with it, clears
 * AppViewModel.Main.CurrentUcMsg and closes the window. Clicking the image closes the window with
 * whatever result already holds. Each Show call appends new buttons to dp_btns, so calling one
 * twice on the same instance gives duplicate buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Util;
using System.Windows.Media.Imaging;

namespace Student
{
    /// <summary>
    /// MsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBoxWin : Window
    {

        /// <summary>
        /// Starts as MessageBoxResult.None, the enum's default, and only the button handlers change
        /// it.
        /// </summary>
        public MessageBoxResult result;
        public ImageSource TipsImg
        {
            get;
            set;
        }

        public delegate void CloseEventHandler(MessageBoxResult result);

        /// <summary>
        /// Subscribers are optional, since every raise uses a null-conditional call.
        /// </summary>
        public event CloseEventHandler CloseEvent;


        public MsgBoxWin()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            Student.Util.SizeCalculator.GetSizeByWorkArea();
            // Width is 28.125% of the work area, for example 1920 × 0.28125 = 540. Height follows
            // content through SizeToContent.
            this.Width = System.Windows.SystemParameters.WorkArea.Width * 0.28125;
        }

        public void ShowInformation(string message, string title = "提示", string imgPath = null)
        {
            this.txtTitle.Text = title;
            this.TxtContent.Text = message;
            Button btn = new Button();
            btn.Content = "确定";
            btn.Click += ButtonYes_Click;
            btn.Style = (Style)this.FindResource("PositiveBtn");
            this.dp_btns.Children.Add(btn);
            btn.Focus();
            // The image is set after the button is added and focused, and only when imgPath is
            // given.
            if (imgPath != null)
            {
                // RelativeOrAbsolute accepts both pack URIs and relative paths; a string that is
                // not a valid URI makes the Uri constructor throw.
                this.TipsImg = new BitmapImage(new System.Uri(imgPath, System.UriKind.RelativeOrAbsolute));
                this.img.Source = this.TipsImg;
            }
        }


        public void ShowConfirm(string message, string title = "提示", string imgPath = null, string message2 = null)
        {
            this.txtTitle.Text = title;
            this.TxtContent.Text = message;
            Button btnNo = new Button();
            btnNo.Content = "取消";
            btnNo.Click += ButtonNo_Click;
            btnNo.Style = (Style)this.FindResource("NegativeBtn");
            // Cancel is added before confirm, so it comes first among the children of dp_btns.
            this.dp_btns.Children.Add(btnNo);

            Button btnYes = new Button();
            btnYes.Content = "确定";
            btnYes.Click += ButtonYes_Click;
            btnYes.Style = (Style)this.FindResource("PositiveBtn");
            this.dp_btns.Children.Add(btnYes);
            if (imgPath != null)
            {
                this.TipsImg = new BitmapImage(new System.Uri(imgPath, System.UriKind.RelativeOrAbsolute));
                this.img.Source = this.TipsImg;
            }
            if (message2 != null) {
                TxtContent1.Text = message2;
                // TxtContent1 keeps the visibility set in XAML unless message2 is given.
                TxtContent1.Visibility = Visibility.Visible;
            }
            // Focus is set on confirm, not cancel, only after both buttons are in the panel.
            btnYes.Focus();
        }

        /// <summary>
        /// Like Yes, No reports the result, clears CurrentUcMsg and closes the window.
        /// </summary>
        private void ButtonNo_Click(object sender, RoutedEventArgs e)
        {
            this.result = MessageBoxResult.No;
            this.CloseEvent?.Invoke(this.result);
            AppViewModel.Main.CurrentUcMsg = null;
            this.Close();
        }

        private void ButtonYes_Click(object sender, RoutedEventArgs e)
        {
            this.result = MessageBoxResult.Yes;
            // CloseEvent runs before Close, so its handlers still see an open window.
            this.CloseEvent?.Invoke(this.result);
            AppViewModel.Main.CurrentUcMsg = null;
            this.Close();
        }

        private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reports the current result, which is None unless a button already set it.
            this.CloseEvent?.Invoke(this.result);
            this.Close();
        }
    }
}

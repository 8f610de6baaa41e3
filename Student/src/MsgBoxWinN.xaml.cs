/*
 * A message window that callers fill through one of the Show methods. Each Show method sets the
 * title and text and appends its own buttons to dp_btns. The No and Yes handlers record the choice
 * in result, raise CloseEvent with it, clear AppViewModel.Main.CurrentUcMsg and close the window.
 * On initialization the window scales its size from a 600x458 design against a 1920 reference
 * width.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Util;
using System.Windows.Media.Imaging;
using Student.Util;
using Size = System.Windows.Size;

namespace Student
{
    /// <summary>
    /// MsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBoxWinN : Window
    {
        /// <summary>
        /// This holds MessageBoxResult.None until ButtonNo_Click or ButtonYes_Click sets it, and
        /// Button_Click reports whatever it currently holds.
        /// </summary>
        public MessageBoxResult result;
        public ImageSource TipsImg
        {
            get;
            set;
        }

        /// <summary>
        /// Subscribers receive the chosen result before the window closes.
        /// </summary>
        public delegate void CloseEventHandler(MessageBoxResult result);

        public event CloseEventHandler CloseEvent;


        public MsgBoxWinN()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            // SetSizeByScreen scales the 600 by 458 design size from a 1920 reference, and the
            // returned size replaces the window's width and height after base initialization.
            Size size = SizeHelper.SetSizeByScreen(600, 458, 1920);
            this.Width = size.Width;
            this.Height = size.Height;
        }
        /// <summary>
        /// This raises CloseEvent with the current result without changing it, and unlike the Yes
        /// and No handlers it leaves CurrentUcMsg untouched.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.CloseEvent?.Invoke(this.result);
            this.Close();
        }

        /// <summary>
        /// Adds one positive button wired to ButtonYes_Click. Buttons are appended to dp_btns, so
        /// calling more than one Show method on the same window stacks their buttons.
        /// </summary>
        public void ShowInformation(string message, string title = "提示")
        {
            this.txtTitle.Text = title;
            this.TxtContent.Text = message;
            Button btn = new Button();
            btn.Content = "确定";
            btn.Click += ButtonYes_Click;
            btn.Style = (Style)this.FindResource("PositiveBtn");
            this.dp_btns.Children.Add(btn);
            btn.Focus();
        }


        /// <summary>
        /// The cancel button is added before the confirm button, and focus starts on confirm. The
        /// image and the second text block change only when imgPath or message2 is non-null.
        /// </summary>
        public void ShowConfirm(string message, string title = "提示", string imgPath = null, string message2 = null)
        {
            this.txtTitle.Text = title;
            this.TxtContent.Text = message;
            Button btnNo = new Button();
            btnNo.Content = "取消";
            btnNo.Click += ButtonNo_Click;
            btnNo.Style = (Style)this.FindResource("NegativeBtn");
            this.dp_btns.Children.Add(btnNo);

            Button btnYes = new Button();
            btnYes.Content = "确定";
            btnYes.Click += ButtonYes_Click;
            btnYes.Style = (Style)this.FindResource("PositiveBtn");
            this.dp_btns.Children.Add(btnYes);
            if (imgPath != null)
            {
                // imgPath may be a relative or absolute URI, such as a pack URI. TipsImg keeps the
                // loaded bitmap and img displays it.
                this.TipsImg = new BitmapImage(new System.Uri(imgPath, System.UriKind.RelativeOrAbsolute));
                this.img.Source = this.TipsImg;
            }
            if (message2 != null)
            {
                TxtContent1.Text = message2;
                TxtContent1.Visibility = Visibility.Visible;
            }
            btnYes.Focus();
        }

        /// <summary>
        /// 显示可自定义按钮文字和字号的确认框
        /// </summary>
        /// <param name="sz1">主内容字号</param>
        /// <param name="sz2">副内容字号</param>
        public void ShowConfirmButton(string message, string title = "提示", string imgPath = null, string message2 = null, string lbtnContent = "取消", string rbtnContent = "确定", int sz1 = 24, int sz2 = 24)
        {
            // Same layout as ShowConfirm, but both button captions and both font sizes come from
            // parameters. sz2 is applied only when message2 is given.
            this.txtTitle.Text = title;
            this.TxtContent.Text = message;
            this.TxtContent.FontSize = sz1;
            Button btnNo = new Button();
            btnNo.Content = lbtnContent;
            btnNo.Click += ButtonNo_Click;
            btnNo.Style = (Style)this.FindResource("NegativeBtn");
            this.dp_btns.Children.Add(btnNo);

            Button btnYes = new Button();
            btnYes.Content = rbtnContent;
            btnYes.Click += ButtonYes_Click;
            btnYes.Style = (Style)this.FindResource("PositiveBtn");
            this.dp_btns.Children.Add(btnYes);
            if (imgPath != null)
            {
                this.TipsImg = new BitmapImage(new System.Uri(imgPath, System.UriKind.RelativeOrAbsolute));
                this.img.Source = this.TipsImg;
            }
            if (message2 != null)
            {
                TxtContent1.Text = message2;
                TxtContent1.FontSize = sz2;
                TxtContent1.Visibility = Visibility.Visible;
            }
            btnYes.Focus();
        }

        /// <summary>
        /// result is set before CloseEvent so subscribers see No. Here CurrentUcMsg is cleared
        /// after Close, while the Yes handler clears it before Close.
        /// </summary>
        private void ButtonNo_Click(object sender, RoutedEventArgs e)
        {
            this.result = MessageBoxResult.No;
            this.CloseEvent?.Invoke(this.result);
            this.Close();
            AppViewModel.Main.CurrentUcMsg = null;


        }

        private void ButtonYes_Click(object sender, RoutedEventArgs e)
        {
            this.result = MessageBoxResult.Yes;
            this.CloseEvent?.Invoke(this.result);
            AppViewModel.Main.CurrentUcMsg = null;
            this.Close();
        }
    }
}

using System.Windows;
using System.Windows.Media;

namespace Rostrum.Controls
{
    /// <summary>
    /// A confirmation box over its owner: a question and a note under it, or a view of the
    /// caller's, and two buttons, the affirmative one on the left.
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        public DialogResultEx Result { get; private set; } = DialogResultEx.No;

        public MessageBoxWindow(string title, string subTitle, DialogMode mode)
            : this(mode, DialogSize.Small, null, null, null, DialogType.TwoButtonType)
        {
            txtTitle.Text = title;
            txtSubTitle.Text = subTitle;
            txtSubTitle.Visibility = string.IsNullOrEmpty(subTitle) ? Visibility.Collapsed : Visibility.Visible;
        }

        public MessageBoxWindow(UIElement content, DialogMode mode, DialogSize size, string cancelText, string okText)
            : this(mode, size, cancelText, okText, null, DialogType.TwoButtonType)
        {
            txtTitle.Visibility = Visibility.Collapsed;
            txtSubTitle.Visibility = Visibility.Collapsed;
            contentHost.Content = content;
        }

        private MessageBoxWindow(DialogMode mode, DialogSize size, string cancelText, string okText, string caption, DialogType type)
        {
            InitializeComponent();
            btnOk.Content = string.IsNullOrEmpty(okText) ? (mode == DialogMode.YesNo ? "是" : "确定") : okText;
            btnCancel.Content = string.IsNullOrEmpty(cancelText) ? (mode == DialogMode.YesNo ? "否" : "取消") : cancelText;
            txtCaption.Text = string.IsNullOrEmpty(caption) && mode == DialogMode.Warning ? "提示" : caption;
            if (mode == DialogMode.OnlyCloseButton)
                txtCaption.Visibility = Visibility.Collapsed;
            if (type == DialogType.Delete)
            {
                btnOk.Background = Brushes.Red;
                btnOk.Foreground = Brushes.White;
            }
            if (size == DialogSize.Auto)
                SizeToContent = SizeToContent.WidthAndHeight;
            else
                Width = size == DialogSize.Normal ? 520 : size == DialogSize.Smaller ? 360 : 420;
            if (mode == DialogMode.Semitransparence)
                Background = new SolidColorBrush(Color.FromArgb(0xF2, 0xFF, 0xFF, 0xFF));
        }

        /// <summary>
        /// Shows the box modally over owner: Yes (the same as OK) or No (Cancel); closing it
        /// otherwise answers No. cancelText and okText replace the buttons' texts, caption is shown
        /// above the question.
        /// </summary>
        public static DialogResultEx DgShow(string title, string subTitle = null, Window owner = null, DialogMode mode = DialogMode.YesNo,
            DialogSize size = DialogSize.Small, string cancelText = null, string okText = null, string caption = null,
            DialogType type = DialogType.TwoButtonType, Brush titleForeground = null, bool showInTaskbar = false, bool topmost = true)
        {
            var box = new MessageBoxWindow(mode, size, cancelText, okText, caption, type);
            box.txtTitle.Text = title;
            box.txtSubTitle.Text = subTitle;
            box.txtSubTitle.Visibility = string.IsNullOrEmpty(subTitle) ? Visibility.Collapsed : Visibility.Visible;
            if (titleForeground != null)
                box.txtTitle.Foreground = titleForeground;
            box.ShowInTaskbar = showInTaskbar;
            box.Topmost = topmost;
            return box.ShowOver(owner);
        }

        /// <summary>
        /// The same box, for callers that name the caption and the button type.
        /// </summary>
        public static DialogResultEx DgShowh(string title, string subTitle, Window owner, DialogMode mode, DialogSize size,
            string cancelText, string okText, string caption, DialogType type = DialogType.TwoButtonType)
        {
            return DgShow(title, subTitle, owner, mode, size, cancelText, okText, caption, type);
        }

        /// <summary>
        /// Shows content, a view of the caller's, in the box with the two buttons.
        /// </summary>
        public static DialogResultEx DgShow(UIElement content, Window owner, DialogMode mode = DialogMode.YesNo, DialogSize size = DialogSize.Small,
            string cancelText = null, string okText = null)
        {
            return new MessageBoxWindow(content, mode, size, cancelText, okText).ShowOver(owner);
        }

        internal DialogResultEx ShowOver(Window owner)
        {
            if (owner != null && owner.IsVisible)
                Owner = owner;
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowDialog();
            return Result;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            Result = DialogResultEx.Yes;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = DialogResultEx.No;
            Close();
        }
    }
}

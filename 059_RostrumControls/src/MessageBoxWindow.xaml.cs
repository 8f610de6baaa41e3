using System.Windows;

namespace Rostrum.Controls
{
    /// <summary>
    /// A confirmation box over its owner: a question, a note under it and two buttons.
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        private readonly DialogMode mode;

        public DialogResultEx Result { get; private set; }

        public MessageBoxWindow(string title, string subTitle, DialogMode mode)
        {
            InitializeComponent();
            this.mode = mode;
            Result = mode == DialogMode.OKCancel ? DialogResultEx.Cancel : DialogResultEx.No;
            txtTitle.Text = title;
            txtSubTitle.Text = subTitle;
            txtSubTitle.Visibility = string.IsNullOrEmpty(subTitle) ? Visibility.Collapsed : Visibility.Visible;
            btnOk.Content = mode == DialogMode.OKCancel ? "确定" : "是";
            btnCancel.Content = mode == DialogMode.OKCancel ? "取消" : "否";
        }

        /// <summary>
        /// Shows the box modally over owner: Yes or No, or OK or Cancel with OKCancel; closing it
        /// otherwise answers No or Cancel.
        /// </summary>
        public static DialogResultEx DgShow(string title, string subTitle, Window owner, DialogMode mode = DialogMode.YesNo)
        {
            var box = new MessageBoxWindow(title, subTitle, mode);
            if (owner != null && owner.IsVisible)
                box.Owner = owner;
            else
                box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            box.ShowDialog();
            return box.Result;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            Result = mode == DialogMode.OKCancel ? DialogResultEx.OK : DialogResultEx.Yes;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = mode == DialogMode.OKCancel ? DialogResultEx.Cancel : DialogResultEx.No;
            Close();
        }
    }
}

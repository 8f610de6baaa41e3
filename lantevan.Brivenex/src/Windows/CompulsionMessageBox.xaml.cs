/*
 * A modal confirmation dialog that shows a message and has three outcomes. OK gives DialogResult
 * true and cancel gives false. The force button gives true and also sets Compulsion, which the
 * caller reads after ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// CompulsionMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class CompulsionMessageBox : Window
    {
        /// <summary>
        /// False unless the force button closed the dialog; it is meaningful only when ShowDialog
        /// returned true.
        /// </summary>
        public bool Compulsion {  set; get; }
        public CompulsionMessageBox(string msg)
        {
            InitializeComponent();

            txtmessage.Text = msg;
            this.Compulsion = false;
        }

        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
            e.Handled = true;
        }

        private void btncancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
            e.Handled = true;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only while the left button is held.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Same result as OK, with Compulsion set as well.
            this.DialogResult = true;
            this.Compulsion = true;
            this.Close();
        }
    }
}

using System.Windows;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 离线提示: shown at start when there is no network.
    /// </summary>
    public partial class MyNews : Window
    {
        public MyNews()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

using System.Windows;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 删除方式: SelectDelInfo is 1 to delete in the cloud and locally, 2 to delete only the local
    /// copy, 0 when cancelled.
    /// </summary>
    public partial class MyResDelSelectWindow : Window
    {
        public MyResDelSelectWindow()
        {
            InitializeComponent();
        }

        public int SelectDelInfo { get; private set; }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            SelectDelInfo = rdoCloud.IsChecked == true ? 1 : 2;
            Close();
        }
    }
}

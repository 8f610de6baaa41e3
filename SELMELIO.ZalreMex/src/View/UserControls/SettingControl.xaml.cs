using System.Windows;
using System.Windows.Controls;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// 设置: whether closing the main window minimises it to the tray (the MinisizeToPallet
    /// setting), and the version.
    /// </summary>
    public partial class SettingControl : UserControl
    {
        private bool mLoading;

        public SettingControl()
        {
            InitializeComponent();
        }

        public bool MinisizeToPallet
        {
            get { return chkMinisizeToPallet.IsChecked == true; }
            set
            {
                mLoading = true;
                chkMinisizeToPallet.IsChecked = value;
                mLoading = false;
            }
        }

        private void ChkMinisizeToPallet_Changed(object sender, RoutedEventArgs e)
        {
            if (!mLoading)
            {
                ConfigHelper.UpdateKeyValue("MinisizeToPallet", MinisizeToPallet.ToString());
            }
        }
    }
}

using System.Windows;
using lantevan.sdk.books.View.UserControls;
using lantevan.sdk.transfer;
using TALMETIA.Mellara;

namespace TALMETIA
{
    /// <summary>
    /// Activates book BookId with a code: the portal's code for the user is shown to start with;
    /// the SDK's activation service checks the code, the portal is told the code is used, and the
    /// book centre (BCC) reads its books again.
    /// </summary>
    public partial class EnterCode : Window
    {
        public string BookId { get; set; }

        public BookCenterControl BCC { get; set; }

        public EnterCode()
        {
            InitializeComponent();
        }

        private void EnterCode_Loaded(object sender, RoutedEventArgs e)
        {
            string code = CU.codeGet();
            if (code == "-1")
            {
                txtMsg.Text = "网络连接失败";
                return;
            }
            txtCode.Text = code;
        }

        private void BtnActive_Click(object sender, RoutedEventArgs e)
        {
            string code = txtCode.Text.Trim();
            string msg;
            if (!TransferHelper.Instance.ActiveTextbook(BookId, code, out msg))
            {
                txtMsg.Text = string.IsNullOrEmpty(msg) ? "激活失败" : msg;
                return;
            }
            CU.codeStatusUpdate(code, BookId, 1);
            BCC.InitTextbookData();
            Close();
        }
    }
}

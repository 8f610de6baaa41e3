using System.Windows.Controls;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 资源保存等待: the turning ring and the message (txtInfo) shown while a user resource is
    /// uploaded or saved.
    /// </summary>
    public partial class CreateNewResWaiting : UserControl
    {
        public CreateNewResWaiting()
        {
            InitializeComponent();
        }
    }
}

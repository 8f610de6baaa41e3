using System.Windows;
using System.Windows.Controls;
using SELMELIO.ZalreMex.ViewModel;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// 标题栏: logo, user, resource centre, messages, transfers, settings and the window buttons.
    /// </summary>
    public partial class TeacherTitleControl : UserControl
    {
        public TeacherTitleControl()
        {
            InitializeComponent();
            DataContext = NoticeMsgOper;
        }

        public TeacherTitleViewModel NoticeMsgOper { get; } = new TeacherTitleViewModel();

        /// <summary>
        /// 登录后显示资源中心和消息，未登录时隐藏
        /// </summary>
        public void SetBtnsVisibleByLoginState(bool isLogin)
        {
            btnMyCentral.Visibility = isLogin ? Visibility.Visible : Visibility.Collapsed;
            btnMessage.Visibility = isLogin ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}

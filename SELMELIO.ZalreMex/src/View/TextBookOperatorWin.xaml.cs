/*
 * Hosts the textbook operator bar as one shared overlay window and gives other code access to that
 * bar, its placement rectangle and its view model. SingleInstance creates the window lazily, using
 * a double-checked lock, and the constructor creates a new static view model each time it runs.
 * CloseTextBookOperator closes the window and clears the shared reference, so the next
 * SingleInstance call builds a new window and view model. ShowTextBookOperatorTool switches the
 * bar's visibility and three toolbar buttons based on the CommonParamter flags.
 */
namespace SELMELIO.ZalreMex.View
{
    using SELMELIO.ZalreMex.ViewModel;
    using System.Windows;
    using System.Windows.Shapes;
    using SELMELIO.Utilities;
    using SELMELIO.Threading;
    using View.UserControls;
    using SELMELIO.ZalreMex.Paramter;
    using SELMELIO.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// TextBookOperatorWin.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookOperatorWin : WindowOverlay
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static TextBookOperatorWin mTextBookOperatorWin = null;

        /// <summary>
        /// 锁
        /// </summary>
        private static readonly object syncLock = new object();

        /// <summary>
        /// 教材操作栏视图模型
        /// </summary>
        private static TextBookOperatorWinViewModel mTextBookOperatorWinVM = null;

        /// <summary>
        /// 单初始化 方法不能从外部实例化，只能从内部调用
        /// </summary>
        private TextBookOperatorWin()
        {
            InitializeComponent();
            // Stored statically, and replaced whenever a new instance is built after a close.
            mTextBookOperatorWinVM = new ViewModel.TextBookOperatorWinViewModel();
            this.DataContext = mTextBookOperatorWinVM;
        }

        /// <summary>
        /// 单例对象
        /// 到20170408 主界面只有一个实例[单例模式]
        /// </summary>
        /// <returns></returns>
        public static TextBookOperatorWin SingleInstance()
        {
            // The first check skips the lock once the instance exists, and the second one inside
            // the lock stops two threads that both saw null from creating two windows.
            if(mTextBookOperatorWin == null)
            {
                lock (syncLock)
                {
                    if (mTextBookOperatorWin == null)
                    {
                        mTextBookOperatorWin = new TextBookOperatorWin();
                    }
                }
            }
            return mTextBookOperatorWin;
        }

        /// <summary>
        /// 用来定位缩略图窗口的位置矩形
        /// </summary>
        public Rectangle ThumbWinPlaceTarget
        {
            get { return thumbWinPlaceTarget; }
        }

        /// <summary>
        /// 教材操作栏
        /// </summary>
        public TextBookOperator TextBookOperatorUC
        {
            get { return ucTBOperator; }
        }

        /// <summary>
        /// 教材操作栏视图模型
        /// </summary>
        public TextBookOperatorWinViewModel TextBookOperatorWinVM
        {
            get { return mTextBookOperatorWinVM; }
        }

        /// <summary>
        /// 打开教材操作栏窗口
        /// </summary>
        public void ShowTextBookOperator()
        {
            // Does nothing after CloseTextBookOperator has cleared the shared reference.
            if (mTextBookOperatorWin == null)
            {
                return;
            }
            this.Show();
        }

        /// <summary>
        /// 刷新窗口位置
        /// </summary>
        public void RefreshWinPosition()
        {
            // Passes straight through to RefreshPosition from the WindowOverlay base.
            this.RefreshPosition();
        }

        /// <summary>
        /// 显示或隐藏教材工具栏
        /// </summary>
        public void ShowTextBookOperatorTool(bool isShow)
        {
            // Both isShow and IsSeeMyBook must be true for the tools to turn on.
            if (isShow&& CommonParamter.Instance.IsSeeMyBook )
            {
                // While in class, the bar's current visibility is left as it is, and only the
                // buttons are enabled.
                if (!CommonParamter.Instance.IsInClass)
                {
                    this.TextBookOperatorWinVM.BookOperatorVisible = System.Windows.Visibility.Visible;
                }
                
                this.ucTextBookToolBar.imgBtnTransfor.IsEnabled = true;
                this.ucTextBookToolBar.imgBtnShare.IsEnabled = true;
                this.ucTextBookToolBar.imgBtnNewResource.IsEnabled = true;
            }
            else
            {
                // Any other combination collapses the bar and disables the transfer, share and
                // new-resource buttons.
                this.TextBookOperatorWinVM.BookOperatorVisible = System.Windows.Visibility.Collapsed;
                this.ucTextBookToolBar.imgBtnTransfor.IsEnabled = false;
                this.ucTextBookToolBar.imgBtnShare.IsEnabled = false;
                this.ucTextBookToolBar.imgBtnNewResource.IsEnabled = false;
            }
        }

        /// <summary>
        /// 关闭教材操作工具栏窗口
        /// </summary>
        public void CloseTextBookOperator()
        {
            if (mTextBookOperatorWin == null)
            {
                return;
            }
            mTextBookOperatorWin.Close();
            // Clearing the reference lets SingleInstance create a fresh window later.
            mTextBookOperatorWin = null;
        }
    }
}

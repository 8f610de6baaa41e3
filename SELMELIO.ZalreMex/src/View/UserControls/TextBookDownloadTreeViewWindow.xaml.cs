/*
 * Loads a textbook's chapter tree on a background task, marks each chapter as checked when the
 * logged-in user already has it in the transferred-chapters store, then passes the tree to the
 * embedded chapter-tree control and hides the loading mask. The control's download button only
 * closes this window, and that handler is detached again when the window closes. Any load error is
 * logged, shown in a message box, and closes the window.
 */
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Transfer;
using SELMELIO.Threading;
using SELMELIO.Windows;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SELMELIO.ZalreMex.View.UserControls {
    /// <summary>
    /// TextBookDownloadTreeViewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookDownloadTreeViewWindow : Window {
        private string mTbId;
        private TBsDownloadManager mTBsDldMgr = new TBsDownloadManager();
        private ChaptersModelList _ChaptersTree;
        public ChaptersModelList ChaptersTree { get => _ChaptersTree; set => _ChaptersTree = value; }
        public string TbId => mTbId;

        public TextBookDownloadTreeViewWindow(string tbId) {
            InitializeComponent();
            mTbId = tbId;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                this.DragMove();
            }
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Undoes the subscription made in Window_Loaded.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            this.mTbChaptersTree.BtnDownloadClick -= this.btnDownload_Click;
            base.OnClosing(e);
        }

        /// <summary>
        /// Being async void, exceptions from the awaited load would go unobserved, so they are
        /// caught here.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e) {
            try {
                var tem = await InitDataAsync(mTbId);
                ChaptersTree = tem;

                this.mTbChaptersTree.InitData(mTbId, tem);
                this.mTbChaptersTree.SetEnableState(tem);
                this.mTbChaptersTree.CalculateSelectitem();
                this.mDownloadLoadingMask.Visibility = Visibility.Hidden;

                // Removing before adding keeps a single subscription if Loaded fires more than
                // once.
                this.mTbChaptersTree.BtnDownloadClick -= this.btnDownload_Click;
                this.mTbChaptersTree.BtnDownloadClick += this.btnDownload_Click;
            } catch (Exception ex) {
                LogHelper.Instance.Error(ex);
                CustomMessageBox.Info("读取课本数据发生错误", "Error", "", null);
                this.Close();
            }
        }


        private async Task<ChaptersModelList> InitDataAsync(string tbid) {
            ChaptersModelList chaptersTree = null;

            // Data access and state marking run off the UI thread, so the tree reaches the control
            // with its check states already set.
            await TaskEx.Run(() => {
                var tbChaptersDataAccess = new ChaptersDataAccess();
                chaptersTree = tbChaptersDataAccess.GetChaptersByTbId(tbid);

                this.SetChapterState(chaptersTree, tbid);
            });

            return chaptersTree;
        }


        public void SetChapterState(ChaptersModelList treeChapters, string strTBId) {
            if (treeChapters == null) {
                return;
            }

            string strUserId = CommonParamter.Instance.LoginUserId;
            TransferChapterModelList transChapterMdList
                = new TransferChaptersDataAccess().GetTransedChapters(strUserId, strTBId);
            // On a null list, the chapters keep their loaded IsChecked values.
            if (transChapterMdList == null) {
                return;
            }

            foreach (ChaptersModel chapterMdl in treeChapters) {
                // Every chapter is overwritten: if the transferred list holds only chapter "A",
                // "A" becomes true and all others false.
                chapterMdl.IsChecked = transChapterMdList.Any(a => a.ChapterId == chapterMdl.ID);
            }
        }
    }
}

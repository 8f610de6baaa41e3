using System.Collections.Generic;
using System.Threading;
using System.Windows;
using SELMELIO.Threading;
using SELMELIO.Windows;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// Members of the main window that its other pieces call but none of them defines.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>SourceApp of the user resources made by the embedded ("Ys") resource module.</summary>
        private const string yysModuleType = "yys";

        /// <summary>
        /// Embedded resources whose files the sync compares by MD5; nothing fills the list, so
        /// the comparison in SyncUserData finds nothing.
        /// </summary>
        private readonly List<YResourcesModel> YsResUrls = new List<YResourcesModel>();

        /// <summary>Preference record kind of an opened textbook (OperateRecordHelper).</summary>
        private const string TextbookRecordType = "textbook";

        /// <summary>
        /// Pins the resources of one page (pageIndex is the book index they were grouped by; each
        /// resource still finds its page through its own OriTreePos).
        /// </summary>
        public void AddUserResAnnot(List<SELMELIO.Models.UserResourceModel> userReses, bool checkIsExist, int pageIndex)
        {
            if (userReses == null)
            {
                return;
            }
            foreach (var userRes in userReses)
            {
                AddUserResAnnot(userRes, checkIsExist);
            }
        }

        /// <summary>
        /// Home page of the disc edition once its built-in user is stored: offline, with the
        /// local textbooks (as the local-test path of BeforeLogin shows them).
        /// </summary>
        internal void ShowCdHome()
        {
            IsOnline = false;
            SetUserInfo();
            SetOfflineMainMenueEnable();
            ucMainMenu.SetSelectedItemByIndex(SELMELIO.Enums.MainMenuEnums.MyRecite);
            ucMyTextBooks.InitData(IsOnline);
        }

        /// <summary>Tells that a resource already on the page was moved to its new place.</summary>
        private void ShowPopText()
        {
            ToastWin.GetToaster(txtTargetTip, true).ShowInfo(new ToastInfo { Content = "资源已存在，已更新位置", IconType = ToastMessageIconType.Info });
        }

        /// <summary>
        /// Runs (on a worker) once a textbook is shown: counts the opening as a preference record
        /// of the book (sent to the web page when online, kept in the database when offline).
        /// </summary>
        private void InitTextbookResoucesState()
        {
            if (string.IsNullOrEmpty(TextbookID) || string.IsNullOrEmpty(CommonParamter.Instance.LoginUserId))
            {
                return;
            }
            DealOperateRecord(TextbookID, CommonParamter.Instance.LoginUserId, TextbookRecordType);
        }

        /// <summary>
        /// After a note is placed: waits for the SDK to finish its own tool change, then returns
        /// the reader to the hand tool on the UI thread.
        /// </summary>
        private void RestoreHandToolAfterNote()
        {
            Thread.Sleep(200);
            Dispatcher.BeginInvoke(new System.Action(() => ucTBReader.RestoreToolType()));
        }

        /// <summary>Shows the transfer window while a resource syncs.</summary>
        private void ShowSyncUserRes()
        {
            DownloadResourcesWindow.GetInstance().ShowTranslateWindow(null);
        }

        /// <summary>Tells that the resource needs no sync.</summary>
        public void ShowNotSyncUserRes()
        {
            CustomMessageBox.Info("该资源已是最新，无需同步！", "提示", "", this);
        }

        /// <summary>"去下载" of a page whose resources are missing: opens the chapter choice of the open book.</summary>
        public void ShowResDownloadPage()
        {
            if (!string.IsNullOrEmpty(TextbookID))
            {
                ucMyTextBooks.SelectChapters(TextbookID);
            }
        }

        /// <summary>Back to reading after a dialog: hand tool and the reader's tool ring.</summary>
        public void SetTbReadingReadingMode()
        {
            ucTBReader.RestoreToolType();
            TextBookOperatorWin.SingleInstance().ShowTextBookOperator();
        }
    }
}

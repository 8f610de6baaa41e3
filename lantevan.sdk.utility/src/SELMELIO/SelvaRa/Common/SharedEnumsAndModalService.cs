/*
 * Holds shared contracts with no logic of their own: enums for connection state, import/export
 * mode and SDK commands, and a WPF interface for moving between user controls hosted in a Grid and
 * for locking a named grid with text and a progress value.
 */
namespace SELMELIO.SelvaRa.Common
{
    public enum ConnectedState
    {
        Ok,
        NoInternet,
        InvalidToken,
        Internet,
        Not
    }
}
namespace SELMELIO.SelvaRa.Paramter
{
    public enum ExChangeEnum
    {
        /// <summary>
        /// None is pinned to -1, so the implicit numbering after it starts at zero: NormalImport is
        /// 0, OutExport is 3, and the two page-range members are 4 and 5.
        /// </summary>
        None = -1,
        NormalImport,
        NormalExport,
        OutImport,
        OutExport,

        // The reader's page-range import modes (lantevan.sdk.reader).
        按页码包括大于等于1页面,
        按页码包括大于页面
    }
}
namespace SELMELIO.VelmeVel.Common
{
    using System.Windows.Controls;

    public interface IModalService
    {
        void NavigateTo(UserControl uc, Grid grid, BackNavigationHandler backProc);
        void GoBackward(Grid grid, params object[] returnVal);
        void LockWindow(string lockGridName, string strText, bool bShowPro = false);
        void UnLockWindow(string unlockGridName);
        void SetLockScreenTextInfo(string strText);
        void SetProValue(int CurValue, int MaxValue);
    }
}
namespace lantevan.sdk.utility
{
    /// <summary>
    /// Members take implicit values from 0 for Login to 23 for LoginDownloadBookFinish in
    /// declaration order, so inserting one shifts every later value.
    /// </summary>
    public enum SdkCommand
    {
        Login,
        Logout,
        AppStart,
        AppExit,
        DownloadTb,
        DownloadTb2,
        DownloadTbOnly,
        HideTextbookDownloadPop,
        SendToPlayAddOne,
        DownLoadFinish,
        DownLoadJournal,
        DownLoadJournalFinish,
        TokenInvalid,
        AuditBookDetailResult,
        SetDelBookFileStatus,
        BookSelected,
        TextbookitemSelected,
        AuditResult,
        StartToAudit,
        AppOffline,
        ClearUserData,
        CommandConsoleCall,
        LogUser,
        LoginDownloadBookFinish
    }
}

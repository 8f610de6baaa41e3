using System.Linq;
using SELMELIO.Models;
using SELMELIO.Models.Transfer;
using SELMELIO.Utilities.WPF.Log;

namespace lantevan.sdk.transfer
{
    internal static class ManageTools
    {
        /// <summary>
        /// Logs the chapters checked for a download.
        /// </summary>
        public static void LogChapterTree(ChaptersModelList chaptersTree)
        {
            if (chaptersTree != null)
                LantevanLogger.Instance().D("ManageTools", "checked chapters=[" + string.Join(",", chaptersTree.Where(c => c.IsChecked == true).Select(c => c.ID)) + "]");
        }

        /// <summary>
        /// A listed book that is not finished and has no running download is shown as paused,
        /// whatever it was saved as.
        /// </summary>
        public static void SyncDownloadStateOnce(TransferTextbookModel textbook)
        {
            if (textbook.IsOnfinished || TBDownload.RunningBook(textbook.TextBookId) != null)
                return;
            textbook.IsStarted = false;
            textbook.DownloadState = DownloadStateEnum.Activiting;
        }
    }
}

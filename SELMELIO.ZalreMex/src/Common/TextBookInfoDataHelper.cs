/*
 * Keeps the local textbook and chapter tables in step with the server's book list on a background
 * thread. UpdatTextBookInfoAsync starts the worker unless a run is already going. The worker reads
 * the local books, fetches the server list, sorts server books into inserts and updates, and
 * deletes local books the server no longer lists. It then fetches chapters for the changed books
 * and replaces theirs. Exceptions thrown during the run end up in RunWorkerCompleted, which logs
 * them, while GetTextBookName is a separate static lookup that returns an empty string on failure.
 */
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SELMELIO.ZalreMex.Common
{
    public class TextBookInfoDataHelper
    {
        private BackgroundWorker mWorkerUpdate = null;

        public TextBookInfoDataHelper()
        {
            mWorkerUpdate = new BackgroundWorker();
            mWorkerUpdate.DoWork += new DoWorkEventHandler(mWorkerUpdate_DoWork);
            mWorkerUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mWorkerUpdate_RunWorkerCompleted);
        }

        public void UpdatTextBookInfoAsync()
        {
            // A second call while a run is in progress is dropped rather than queued, since
            // RunWorkerAsync would throw on a busy worker.
            if (mWorkerUpdate.IsBusy)
            {
                return;
            }

            mWorkerUpdate.RunWorkerAsync();
        }

        private void mWorkerUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            HttpHelper httpHelper = new HttpHelper();
            JsonHelper jsonHelper = new JsonHelper();
            
            string webServerUrl = ConfigHelper.WebServerUrl;
            TextBookInfoDataAccess tbInfoAccess = new TextBookInfoDataAccess();
            ChaptersDataAccess chaptersAccess = new ChaptersDataAccess();

            List<TextBookInfoModel> lstLocalBook = tbInfoAccess.GetAllTextBookInfo();
            if (lstLocalBook == null)
            {
                lstLocalBook = new List<TextBookInfoModel>();
            }

            string url = string.Format("{0}/GetBookList", webServerUrl);
            string data = httpHelper.HttpGet(url);
            TextBookInfoResultModel textbookinfoResult = jsonHelper.JsonsDeserialize<TextBookInfoResultModel>(data);

            // A failed, missing or empty server list ends the run before the deletion step, so an
            // empty reply never wipes the local books.
            if (textbookinfoResult.Result != "success"
                || textbookinfoResult.Booklist == null
                || textbookinfoResult.Booklist.Count == 0)
            {
                return;
            }

            List<TextBookInfoModel> lstServerBook = textbookinfoResult.Booklist;
            List<TextBookInfoModel> lstInsertBook = new List<TextBookInfoModel>();
            List<TextBookInfoModel> lstUpdateBook = new List<TextBookInfoModel>();
            List<string> lstbookIds = new List<string>();

            // Every local id starts as a deletion candidate and is struck off when the server
            // lists it; the ids that remain are books removed on the server.
            List<string> lstDelTbId = lstLocalBook.Select(o => o.Id).ToList();
            foreach (TextBookInfoModel serverBookInfo in lstServerBook)
            {
                TextBookInfoModel localBookInfo = lstLocalBook.FirstOrDefault(a => a.Id == serverBookInfo.Id);
                if (lstDelTbId.Contains(serverBookInfo.Id))
                {
                    lstDelTbId.Remove(serverBookInfo.Id);
                }
                if (localBookInfo == null)
                {
                    lstInsertBook.Add(serverBookInfo);
                    if (!lstbookIds.Contains(serverBookInfo.Id))
                    {
                        lstbookIds.Add(serverBookInfo.Id);
                    }
                    continue;
                }
                else
                {
                    // TryParse leaves 0 for a missing or non-numeric version, and a local 0 always
                    // forces an update. For example, local 3 with server 5 updates, local 5 with
                    // server 5 is skipped, and local abc updates whatever the server sends.
                    int localVersion = 0;
                    int.TryParse(localBookInfo.Version, out localVersion);
                    int serverVersion = 0;
                    int.TryParse(serverBookInfo.Version, out serverVersion);
                    if (localVersion == 0
                        || serverVersion > localVersion)
                    {
                        lstUpdateBook.Add(serverBookInfo);
                        if (!lstbookIds.Contains(serverBookInfo.Id))
                        {
                            lstbookIds.Add(serverBookInfo.Id);
                        }
                    }
                }
            }
            //删除服务端后台删除书的情况
            tbInfoAccess.DeleteTextBookInfo(lstDelTbId);
            // Removed books lose their chapters here even if the later chapter request fails,
            // because this step runs before that request.
            chaptersAccess.DelChaptersByTbid(lstDelTbId);
            if (lstbookIds.Count == 0)
            {
                return;
            }
            //有需要更新的书
            string bookids = string.Join(",", lstbookIds);
            // One request covers every new and updated book, with the ids joined by commas, for
            // example BookIds=a,b.
            string chapterReqUrl = string.Format("{0}/GetChapterContent?BookIds={1}", webServerUrl, bookids);
            string chapterResultData = httpHelper.HttpGet(chapterReqUrl);

            ChaptersResultModel chaptersResult = jsonHelper.JsonsDeserialize<ChaptersResultModel>(chapterResultData);
            if (chaptersResult.Result != "success")
            {
                return;
            }

            // Book rows are written only after the chapter reply succeeds. The changed books' old
            // chapters are deleted before the new ones are inserted, so no chapter is kept twice.
            tbInfoAccess.InsertTextBookInfo(lstInsertBook);
            tbInfoAccess.UpdateTextBookInfo(lstUpdateBook);
            chaptersAccess.DelChaptersByTbid(lstbookIds);
            chaptersAccess.InsertChapterInfo(chaptersResult.Chapterlist);
        }

        private void mWorkerUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogHelper.Instance.Error("从服务器获取教材信息出错：" + e.Error.ToString());
            }
        }

        /// <summary>
        /// 根据bookid查询textbookname
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public static string GetTextBookName(string bookId)
        {
            try
            {
                return new TextBookInfoDataAccess().GetTextBookName(bookId);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("根据bookid查询教材名称出错" + ex.ToString());
                return String.Empty;
            }
        }
    }
}

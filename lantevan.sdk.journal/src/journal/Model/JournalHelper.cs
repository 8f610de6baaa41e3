using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using lantevan.sdk.journal.Common;
using lantevan.sdk.journal.ViewModel;
using lantevan.sdk.reader.Transfer;
using Newtonsoft.Json;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.ZalreMex.Common;

namespace lantevan.sdk.journal.Model
{
    /// <summary>
    /// 期刊帮助类: the journal list from the server, and the journal records of the local database
    /// (table journal, keyed by the journal's id).
    /// </summary>
    public class JournalHelper
    {
        public static JournalHelper Instance { get; } = new JournalHelper();

        /// <summary>
        /// The journals the server lists (GET {WebServerUrl}journal/list.json, a QueryRootobject
        /// reply); null when the request fails or the server answers an error.
        /// </summary>
        public JournalModelList GetNetJournalsList()
        {
            string json = HttpHelper.HttpGet(ConfigHelper.WebServerUrl + Constant.Url_JournalList, null, false);
            QueryRootobject reply = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<QueryRootobject>(json);
            if (reply == null || reply.ErrorNo != "0" || reply.Data == null)
            {
                LogHelper.Instance.Error("期刊列表获取失败:" + (reply == null ? json : reply.ErrorMsg));
                return null;
            }
            JournalModelList list = new JournalModelList();
            foreach (BooksList book in reply.Data.BookList ?? new BooksList[0])
            {
                list.Add(new JournalModel
                {
                    ID = book.ID,
                    Name = book.Name,
                    ImageSource = book.CoverImgUrl,
                    PeriodicalYear = book.Detail?.PeriodicalYear,
                    PeriodicalMonth = book.Detail?.PeriodicalMonth,
                    PeriodicalAmount = book.Detail?.PeriodicalAmount ?? 0,
                    PeriodicalPublicationDate = book.Detail?.PeriodicalPublicationDate
                });
            }
            return list;
        }

        /// <summary>
        /// 我的刊物: the journals the user keeps (their rows of table journal_state, each a whole
        /// journal record with its download state), the one opened last first.
        /// </summary>
        public List<JournalCenterModel> GetUserJournals(string userId)
        {
            return new TransferJournalDataAccess().GetUserDownloadedJournals(userId).OrderByDescending(j => j.OpenTextBookTime).Select(journal =>
            {
                JournalCenterModel model = JsonConvert.DeserializeObject<JournalCenterModel>(JsonConvert.SerializeObject(journal));
                model.ChapterName = journal.Name;
                model.OpenTextBookTime = journal.OpenTextBookTime;
                return model;
            }).ToList();
        }

        /// <summary>
        /// 下载期刊 (SdkCommand.DownLoadJournal): the user's journal_state row says it is downloading
        /// (trans_state 1) while the reader's info and chapters of the journal (from WebServerUrl,
        /// as a book's) are fetched and its file is downloaded where the reader opens it; done, the
        /// row has progress 100 and the reader's info is stored. A failed download leaves no file
        /// and no row. True when the journal is there.
        /// </summary>
        public bool DownloadJournal(JournalModel journal, string userId)
        {
            TransferJournalDataAccess transDA = new TransferJournalDataAccess();
            TransferJournalModel state = JsonConvert.DeserializeObject<TransferJournalModel>(JsonConvert.SerializeObject(journal));
            state.UserID = userId;
            state.JournalId = journal.ID;
            state.OpenTextBookTime = transDA.GetTransJournal(userId, journal.ID)?.OpenTextBookTime;
            state.TransType = 1;
            state.TransState = 1;
            state.TransProgress = 0;
            transDA.InsertTransJournalsInfo(state);

            TransTBInfos infos = new TransTBInfos();
            TextBookDownloadResult info = infos.GetTextbookInfoFromWeb(journal.ID);
            List<ChaptersModel> chapters = info?.TextbookInfo == null || info.FilePC == null ? null : infos.GetChaptersInfoFromWeb(journal.ID);
            string destPath = LantevanPathHelper.GetAesEncPath(CommonParamter.Instance.BookDir53, journal.ID);
            string file = Path.Combine(destPath, journal.ID + SdkConstants.PDF_SUFFIX);
            string partial = file + ".downloading";
            bool done = false;
            try
            {
                if (chapters != null)
                {
                    Directory.CreateDirectory(destPath);
                    done = new TransFileCommonHelper().DownloadFile(new TransferFileModel
                    {
                        UrlPathName = info.FilePC.Path,
                        DestPath = destPath,
                        NewName = Path.GetFileName(partial),
                        IsOverride = false,
                        DeviceFlag = DeviceFlags.Server,
                        TransType = TransferType.Download
                    });
                }
                if (done)
                {
                    File.Delete(file);
                    File.Move(partial, file);
                    infos.SaveTextbook(info.TextbookInfo);
                    infos.SaveChaptersByTbid(journal.ID, chapters);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("期刊下载失败:" + ex);
                done = false;
            }
            finally
            {
                File.Delete(partial);
            }
            if (!done)
            {
                transDA.DeleteTransJournals(userId, journal.ID);
                return false;
            }
            state.TransProgress = 100;
            state.DownloadTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            transDA.InsertTextbooksInfo(state);
            return true;
        }

        public void UpdateJournalsAllInfo(JournalModel journal)
        {
            this.Update(journal, x => x.ID == journal.ID);
        }

        public void LocalInsertJournalsInfo(JournalModel journal)
        {
            this.Insert(journal);
        }

        public void LocalInsertJournalModeList(JournalModelList journalModelList)
        {
            this.InsertAllData(journalModelList.ToList());
        }

        public void LocalDeleteJournals(string id)
        {
            this.Delete<JournalModel>(x => x.ID == id);
        }

        public void LocalDeleteJournalsAll()
        {
            this.Delete<JournalModel>(x => true);
        }

        public bool LocalCheckJournalExistByID(string id)
        {
            return GetJournalsInfoByID(id) != null;
        }

        /// <summary>
        /// The stored state of the journal; 0 when it is not stored.
        /// </summary>
        public int LocalGetStateByID(string id)
        {
            return this.GetValue<int, JournalModel>(x => x.State, (x, o) => 0, x => x.ID == id);
        }

        public void UpdateState(int state, string id)
        {
            JournalModel journal = GetJournalsInfoByID(id);
            if (journal != null)
            {
                journal.State = state;
                UpdateJournalsAllInfo(journal);
            }
        }

        public JournalModel GetJournalsInfoByID(string id)
        {
            return this.GetModel<JournalModel>((x, o) => 0, x => x.ID == id);
        }

        public void ResetJournalID(string oldId, string newId)
        {
            SQLiteConnection conn = SQLiteHelper.SqliteConn;
            conn.GetMapping<JournalModel>();
            conn.Execute("update journal set id = ? where id = ?", newId, oldId);
        }
    }
}

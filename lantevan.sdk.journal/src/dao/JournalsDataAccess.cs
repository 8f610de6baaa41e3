/*
 * Thin data-access layer for journal records: each public method except SaveJournal passes its
 * arguments straight to the shared JournalHelper.Instance singleton and returns whatever it
 * returns. SaveJournal adds the one decision made here, choosing insert or update from a local
 * existence check by ID and logging which case it found.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using lantevan.sdk.models;
using lantevan.sdk.journal.Model;
using System;

namespace lantevan.sdk.dao
{
    class JournalsDataAccess
    {



        /// <summary>
        /// 查询最新的期刊信息
        /// </summary>
        /// <returns></returns>
        public JournalModelList GetAllJournalsInfo()
        {
            JournalModelList list = new JournalModelList();
            // The list built on the previous line is replaced by the helper's result, so callers
            // get exactly what GetNetJournalsList returns.
            list = JournalHelper.Instance.GetNetJournalsList();
            return list;
        }

        /// <summary>
        /// 通过数据库连接更新教材信息
        /// </summary>
        /// <param name="textbooks"></param>
        public void UpdateJournalsAllInfo(JournalModel textbooks)
        {
            JournalHelper.Instance.UpdateJournalsAllInfo(textbooks);

        }

        public void InsertJournalsInfo(JournalModel textbooks)
        {
            JournalHelper.Instance.LocalInsertJournalsInfo(textbooks);
        }

        public void InsertJournalModeList(JournalModelList journalModelList)
        {
            JournalHelper.Instance.LocalInsertJournalModeList(journalModelList);
        }

        public void DeleteLocalJournals(string ID)
        {
            JournalHelper.Instance.LocalDeleteJournals(ID);
        }

        public void DeleteLocalJournalsAll()
        {
            JournalHelper.Instance.LocalDeleteJournalsAll();

        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="textbook"></param>
        public void SaveJournal(JournalModel textbook, bool bSetInfo = true)
        {

            // This first existence check only chooses the log message; the insert-or-update
            // decision below queries the helper again.
            if (!CheckBookExistByID(textbook.ID.ToString()))
            {
                //不存在了 
                LogHelper.Instance.Info("Client->BookDataAccess->SaveTextbook->CheckBookExistByID=false->ID:"+textbook.ID);
            }
            else
            {
                //存在了
                LogHelper.Instance.Info("Client->BookDataAccess->SaveTextbook->CheckBookExistByID=true:" + textbook.ID);
            }
            // No local record with this ID means insert; an existing one is updated only when
            // bSetInfo is true, so SaveJournal(model, false) leaves existing data untouched and
            // only adds new journals.
            if (!CheckBookExistByID(textbook.ID.ToString()))
            {

                InsertJournalsInfo(textbook);

            }
            else if (bSetInfo)
            {
                UpdateJournalsAllInfo(textbook);
            }

        }

        /// <summary>
        /// 检查期刊是否存在
        /// </summary>
        public bool CheckBookExistByID(String strID)
        {
            // IDs are passed as strings; SaveJournal converts the model's ID with ToString before
            // calling this.
            return JournalHelper.Instance.LocalCheckJournalExistByID(strID);
        }

        /// <summary>
        /// 获取当前书的状态
        /// </summary>
        /// <param name="strID"></param>
        /// <returns></returns>
        public int GetStateByID(string strID)
        {
            return JournalHelper.Instance.LocalGetStateByID(strID);
        }

        /// <summary>
        /// 更新书的状态
        /// </summary>
        /// <param name="nState">状态</param>
        public void UpdateStateByID(int nState, string strID)
        {
            // The argument order is state first and ID second, the same order the helper's
            // UpdateState receives them in.
            JournalHelper.Instance.UpdateState(nState, strID);
        }

        /// <summary>
        /// 通过数据库连接查询教材信息
        /// </summary>
        /// <param name="strID"></param>
        /// <returns></returns>
        public JournalModel GetJournalsInfoByID(String strID)
        {
            JournalModel book = JournalHelper.Instance.GetJournalsInfoByID(strID);

            return book;
        }

        public void ResetJournalID(string strOldID, string strNewID)
        {
            // Both IDs are forwarded unchanged; how records keyed by the old ID are moved to the
            // new one is decided by the helper.
            JournalHelper.Instance.ResetJournalID(strOldID, strNewID);
        }
    }
}

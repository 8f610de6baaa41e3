/*
 * Keeps a count for each pair of id and userId in a local operation-record table and passes that
 * count on to the web side. SaveRecord raises the stored count by one, inserting the row at 1 when
 * it is absent. SendDbRecordToWeb later reads that count, adds one, hands it to the main browser
 * through a JavaScript call and then deletes the row. SendRecordToWeb instead reports a count the
 * caller gives through an HTTP GET.
 */
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZaldeNix;
using System;

namespace SELMELIO.ZalreMex.Common
{
    public class OperateRecordHelper
    {
        /// <summary>
        /// Every method here reads or writes the table through this one data-access object.
        /// </summary>
        private OperateRecordsDataAccess mOperateRecords;

        public OperateRecordHelper()
        {
            mOperateRecords = new OperateRecordsDataAccess();
        }

        /// <summary>
        /// 把操作记录发送到Web界面
        /// </summary>
        /// <param name="id">记录的数据索引</param>
        /// <param name="userId">操作的用户</param>
        /// <param name="type">操作的类型</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendDbRecordToWeb(string id, string userId, string type)
        {
            try
            {
                // Nothing is sent when there is no local row for this id and user.
                if (IsExist(id, userId))
                {
                    // The value sent is the stored count plus one; for example, a stored Num of 3
                    // sends 4.
                    int clickCount = GetRecordClickCount(id, userId) + 1;
                    if (MainWindow.MainBrowser != null)
                    {
                        // Backslashes are doubled before quotes are escaped, so the escaping
                        // backslashes added for quotes are not doubled again; for example, a'b
                        // becomes a\'b inside the single-quoted JavaScript string.
                        string safeId = (id ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                        string safeType = (type ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                        // The count is an int and is placed in the call unquoted.
                        string jsCode = string.Format("MyTextbook.ReciteHelper.SetPreferenceCount('{0}','{1}',{2});", safeId, safeType, clickCount);
                        MainWindow.MainBrowser.ExecuteJavaScript(jsCode, "", 0);
                    }

                    // The row is deleted whether or not the browser call ran, so the next
                    // SaveRecord for this pair starts again at 1.
                    DeleteRecord(id, userId);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("把操作记录发送到Web界面:" + ex.Message);
            }
        }

        /// <summary>
        /// 把操作记录发送到Web界面
        /// </summary>
        /// <param name="id">记录的数据索引</param>
        /// <param name="userId">操作的用户</param>
        /// <param name="type">操作的类型</param>
        /// <param name="num">记录次数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendRecordToWeb(string id, string userId, string type, int num)
        {
            try
            {
                // The request is only sent while the main browser exists, even though it goes
                // through HttpHelper; the response is not read.
                if (MainWindow.MainBrowser != null)
                {
                    // ExplorerHelper builds the full request URL from all four values.
                    string url = ExplorerHelper.GetCountOpenTimesUrl(id, userId, type, num);
                    HttpHelper http = new HttpHelper();
                    http.HttpGet(url);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("把操作记录发送到Web界面2:" + ex.Message);
            }
        }

        /// <summary>
        /// 数据库中是否存在指定记录
        /// </summary>
        /// <param name="id">记录的数据索引</param>
        /// <param name="userId">操作的用户</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsExist(string id, string userId)
        {
            bool res = false;
            // Each call queries the table, so IsExist followed by GetRecordClickCount reads the
            // same row twice.
            if (mOperateRecords.GetOperateRecordById(id, userId) != null)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// 获取记录点击的次数
        /// </summary>
        /// <param name="id">记录的数据索引</param>
        /// <param name="userId">操作的用户</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetRecordClickCount(string id, string userId)
        {
            int clickCount = 0;
            OperateRecordModel model = mOperateRecords.GetOperateRecordById(id, userId);
            if (model != null)
            {
                // A missing row counts as 0, so a caller that adds one gets 1.
                clickCount = model.Num;
            }

            return clickCount;
        }

        /// <summary>
        /// 删除指定的记录
        /// </summary>
        /// <param name="id">记录的数据索引</param>
        /// <param name="userId">操作的用户</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteRecord(string id, string userId)
        {
            // This method and the insert and update wrappers below have no try/catch, so
            // data-access exceptions reach the caller.
            mOperateRecords.DelOperateRecord(id, userId);
        }

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="id">记录的数据索引</param>
        /// <param name="userId">操作的用户</param>
        /// <param name="type">操作的类型</param>
        /// <param name="num">记录次数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InsertRecord(string id, string userId, string type, int num)
        {
            mOperateRecords.InsertOperateRecord(id, userId, type, num);
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="id">记录的数据索引</param>
        /// <param name="userId">操作的用户</param>
        /// <param name="type">操作的类型</param>
        /// <param name="num">记录次数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateRecord(string id, string userId, string type, int num)
        {
            mOperateRecords.UpdateOperateRecord(id, userId, type, num);
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="id">记录的数据索引</param>
        /// <param name="userId">操作的用户</param>
        /// <param name="num">记录次数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateRecord(string id, string userId, int num)
        {
            mOperateRecords.UpdateOperateRecord(id, userId, num);
        }

        /// <summary>
        /// 功能:保存个性化设置记录
        /// </summary>
        /// <param name="id">数据索引</param>
        /// <param name="userId">操作的用户</param>
        /// <param name="type">类型</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveRecord(string id, string userId, string type)
        {
            try
            {
                // Example: a stored Num of 3 updates the row to 4, and a missing row is inserted
                // with 1.
                int clickCount = GetRecordClickCount(id, userId) + 1;

                if (IsExist(id, userId))
                {
                    mOperateRecords.UpdateOperateRecord(id, userId, type, clickCount);
                }
                else
                {
                    mOperateRecords.InsertOperateRecord(id, userId, type, clickCount);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("功能:保存个性化设置记录:" + ex.Message);
            }
        }
    }
}

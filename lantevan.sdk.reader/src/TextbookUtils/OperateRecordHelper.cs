using System;
using SELMELIO.Data;
using SELMELIO.Logs;

namespace lantevan.sdk.reader.TextbookUtils
{
    /// <summary>
    /// Counts the user's uses of an item (e.g. opening a textbook offline) in the local
    /// operate-record table.
    /// </summary>
    public class OperateRecordHelper
    {
        private readonly OperateRecordsDataAccess mOperateRecords = new OperateRecordsDataAccess();

        /// <summary>
        /// 功能:保存个性化设置记录: one more use of the item by the user.
        /// </summary>
        public void SaveRecord(string id, string userId, string type)
        {
            try
            {
                var record = mOperateRecords.GetOperateRecordById(id, userId);
                if (record != null)
                {
                    mOperateRecords.UpdateOperateRecord(id, userId, type, record.Num + 1);
                }
                else
                {
                    mOperateRecords.InsertOperateRecord(id, userId, type, 1);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("功能:保存个性化设置记录:" + ex.Message);
            }
        }
    }
}

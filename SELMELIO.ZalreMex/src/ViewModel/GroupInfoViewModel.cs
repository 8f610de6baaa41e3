/*
 * Loads the user's share groups from the web server and marks as checked those whose IDs appear in
 * an initial comma-separated list. Init clears GroupList, fills it from the server response and
 * returns an error message when the response is unusable. The other methods work on the loaded
 * list: checking or unchecking every group, testing whether any group is checked, and joining the
 * checked group IDs back into a comma-separated string.
 */
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 表示分享群组信息的视图类
    /// </summary>
    public class GroupInfoViewModel : BaseModel
    {
        private System.Collections.ObjectModel.ObservableCollection<ShareResGroupModel> mGroupList;

        /// <summary>
        /// 获取或设置群组信息
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ShareResGroupModel> GroupList
        {
            get
            {
                return mGroupList;
            }
            set
            {
                mGroupList = value;
                OnPropertyChanged(() => this.GroupList);
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public GroupInfoViewModel()
        {
            mGroupList = new System.Collections.ObjectModel.ObservableCollection<ShareResGroupModel>();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="strUserID">用户编号</param>
        /// <param name="strInitGroupid">初始勾选的群组编号，以逗号分隔</param>
        /// <returns>成功返回空字符串，否则返回错误信息</returns>
        public string Init(string strUserID, string strInitGroupid)
        {
            GroupList.Clear();
            // Duplicate IDs in the comma list are skipped; an empty piece such as the middle of
            // "a,,b" becomes an empty-string entry.
            List<string> lstInitGroupIds = new List<string>();
            if (!string.IsNullOrEmpty(strInitGroupid))
            {
                foreach (string strGroupId in strInitGroupid.Split(','))
                {
                    if (!lstInitGroupIds.Contains(strGroupId))
                    {
                        lstInitGroupIds.Add(strGroupId);
                    }
                }
            }
            Common.HttpHelper objHttp = new Common.HttpHelper();
            JsonHelper objJson = new JsonHelper();
            string strUrl = ConfigHelper.WebServerUrl;
            // The base URL is concatenated directly, so it must end with its own separator.
            string strGetURL = string.Format("{0}api/user/{1}/shareconfig", strUrl, strUserID);

            string strResult = objHttp.HttpGet(strGetURL);
            ShareGroupResModel objGroupResult = objJson.JsonsDeserialize<ShareGroupResModel>(strResult);
            // A null objGroupResult or ResList counts as failure; only Result "1" counts as
            // success.
            if (objGroupResult != null && objGroupResult.Result == "1" && objGroupResult.ResList != null)
            {
                foreach (ShareResGroupModel objItem in objGroupResult.ResList)
                {
                    if (lstInitGroupIds.Contains(objItem.GroupID))
                    {
                        objItem.IsChecked = true;
                    }
                    // Every returned group is listed, checked or not.
                    GroupList.Add(objItem);
                }

                return string.Empty;
            }
            else
            {
                // GroupList stays empty in this case, because it was cleared at the start.
                return "从服务器获取群组信息失败！请重试...";
            }
        }

        /// <summary>
        /// 设置群组的选择情况
        /// </summary>
        public void SetAllGroupList(bool bCheckFlg)
        {
            // With no groups loaded there is nothing to change.
            if (GroupList == null || GroupList.Count == 0)
                return;

            foreach (ShareResGroupModel objItem in GroupList)
            {
                objItem.IsChecked = bCheckFlg;
            }
        }

        /// <summary>
        /// 获取现在是否有勾选的分组
        /// </summary>
        public bool GetGroupSelected()
        {
            if (GroupList == null || GroupList.Count == 0)
                return false;

            foreach (ShareResGroupModel objItem in GroupList)
            {
                if (objItem.IsChecked == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取已经选择的分享群组的Id列表
        /// </summary>
        public string GetSelectedGroupIds()
        {
            string strRtn = string.Empty;

            if (GroupList == null || GroupList.Count == 0)
                return strRtn;

            foreach (ShareResGroupModel objItem in GroupList)
            {
                if (objItem.IsChecked == true)
                {
                    strRtn = strRtn + objItem.GroupID + ",";
                }
            }

            // Example: groups g1 and g3 checked builds "g1,g3,", which is trimmed to "g1,g3"; with
            // none checked the result is empty.
            return strRtn.TrimEnd(',');
        }
    }
}

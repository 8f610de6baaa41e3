/*
 * Builds the list of sharing groups for a user and tracks which ones are ticked. Init clears the
 * list and fetches the user's groups from the web server as JSON. It pre-ticks the groups whose ID
 * appears in a comma-separated string. The other methods then read or change the IsChecked flags
 * on that same collection, and they report nothing until Init has filled it.
 */
using SELMELIO.ZalreMex.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.Utilities;
using lantevan.sdk.utility.Paramter;

namespace lantevan.sdk.reader.ViewModel
{
    public class GroupInfoViewModel : BaseModel
    {
        private ObservableCollection<ShareResGroupModel> mGroupList;
        /// <summary>
        /// 群组列表
        /// </summary>
        public ObservableCollection<ShareResGroupModel> GroupList
        {
            get { return mGroupList; }
            set
            {
                mGroupList = value;
                OnPropertyChanged(() => GroupList);
            }
        }

        public GroupInfoViewModel()
        {
            mGroupList = new ObservableCollection<ShareResGroupModel>();
        }

        public string Init(string strUserID, string strInitGroupid)
        {
            // The list is emptied before the request, so after a failed fetch it stays empty
            // rather than keeping an earlier user's groups.
            GroupList.Clear();
            List<string> oSelectedGroupList = new List<string>();
            if (!string.IsNullOrEmpty(strInitGroupid))
            {
                // IDs are split on commas and compared exactly as written, with no trimming;
                // repeats are kept once, and an empty input ticks nothing.
                foreach (string strGroupid in strInitGroupid.Split(new char[] { ',' }))
                {
                    if (!oSelectedGroupList.Contains(strGroupid))
                    {
                        oSelectedGroupList.Add(strGroupid);
                    }
                }
            }

            JsonHelper oJsonHelper = new JsonHelper();
            string strServerUrl = ConfigHelper.WebServerUrl;
            // The user ID is inserted into the query string as given, without encoding.
            string strGroupInfo = HttpHelper.HttpGet(string.Format("{0}resuser/getGroupsByResource.json?userId={1}", strServerUrl, strUserID), null, true, SecurityConst.SecurityKey);
            ShareGroupResModel oGroupInfo = oJsonHelper.JsonsDeserialize<ShareGroupResModel>(strGroupInfo);
            // Only result code "110" with a list is treated as success here; no reply, any other
            // code or no list returns the failure message.
            if (oGroupInfo != null && oGroupInfo.Result == "110" && oGroupInfo.ResList != null)
            {
                foreach (ShareResGroupModel oGr in oGroupInfo.ResList)
                {
                    if (oSelectedGroupList.Contains(oGr.GroupID))
                    {
                        oGr.IsChecked = true;
                    }
                    GroupList.Add(oGr);
                }
            }
            else
            {
                return "获取群组信息失败，请重试";
            }
            // An empty string signals success to the caller; any other return value is a message
            // to show.
            return string.Empty;
        }

        /// <summary>
        /// 设置所有群组选中状态
        /// </summary>
        /// <param name="bCheckFlg"></param>
        public void SetAllGroupList(bool bCheckFlg)
        {
            if (GroupList == null || GroupList.Count == 0)
            {
                return;
            }
            foreach (ShareResGroupModel model in GroupList)
            {
                // Only the flags on existing items change; the list itself is not replaced, so no
                // GroupList change notification is raised.
                model.IsChecked = bCheckFlg;
            }
        }
        /// <summary>
        /// 判断是否有群组被选中
        /// </summary>
        /// <returns></returns>
        public bool GetGroupSelected()
        {
            if (GroupList == null || GroupList.Count == 0)
            {
                return false;
            }
            foreach (ShareResGroupModel model in GroupList)
            {
                if (model.IsChecked)
                {
                    // The search stops at the first ticked group.
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 获取群组选中的ID字符串
        /// </summary>
        public string GetSelectedGroupIds()
        {
            string strIds = string.Empty;
            if (GroupList == null || GroupList.Count == 0)
            {
                return strIds;
            }
            foreach (ShareResGroupModel model in GroupList)
            {
                if (model.IsChecked)
                {
                    // Each ticked ID is followed by a comma: ticked A and C give "A,C," and the
                    // trailing comma is trimmed to "A,C". When none are ticked, the result is an
                    // empty string.
                    strIds = strIds + model.GroupID + ",";
                }
            }

            return strIds.TrimEnd(',');
        }
    }
}

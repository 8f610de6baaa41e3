using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 教材分享: who a book's resources are shared with (all, the school, chosen groups), read from
    /// and written to ShareBookManage. The range codes are 3 all, 2 school, 1 groups.
    /// </summary>
    public class ShareTBResesViewModel : BaseModel
    {
        private bool mAllStationChecked;
        private bool mSchoolChecked;
        private bool mGroupChecked;
        private string mUserId;
        private string mTextBookId;

        public bool AllStationChecked
        {
            get { return mAllStationChecked; }
            set { SetProperty(ref mAllStationChecked, value); }
        }

        public bool SchoolChecked
        {
            get { return mSchoolChecked; }
            set { SetProperty(ref mSchoolChecked, value); }
        }

        public bool GroupChecked
        {
            get { return mGroupChecked; }
            set { SetProperty(ref mGroupChecked, value); }
        }

        public ObservableCollection<ShareTbGroupModel> ShareTbGroupList { get; } = new ObservableCollection<ShareTbGroupModel>();

        /// <summary>
        /// Only the check marks are cleared; the groups stay in the list.
        /// </summary>
        public void ResetData()
        {
            AllStationChecked = false;
            SchoolChecked = false;
            GroupChecked = false;
            foreach (var group in ShareTbGroupList)
            {
                group.IsChecked = false;
            }
        }

        /// <summary>
        /// 读取教材的分享设置和用户的分组
        /// </summary>
        public bool UpdateShareTbData(string userId, string textBookId)
        {
            // Kept for SubmitShareTbData, which posts for the same user and book. They are set
            // before the request, so a failed read still changes them.
            mUserId = userId;
            mTextBookId = textBookId;
            try
            {
                var parameters = new Dictionary<string, string> { { "userid", userId }, { "tbid", textBookId } };
                string json = WebRequestHelper.HttpPostRequest("ShareBookManage/GetShareGroupByTextbook.ashx", parameters);
                var result = JsonConvert.DeserializeObject<ShareGroupByTextbookJsonModel>(json);
                if (result == null)
                {
                    return false;
                }
                // The group list is replaced only after a non-null reply; a null reply or an
                // exception keeps the previous groups and checks.
                ShareTbGroupList.Clear();
                foreach (var group in result.GroupList ?? new List<ShareTbGroupModel>())
                {
                    ShareTbGroupList.Add(group);
                }
                // A RangeType other than "3" or "2" leaves both unchecked. GroupChecked follows
                // the groups' own IsChecked, whatever the range.
                AllStationChecked = result.RangeType == "3";
                SchoolChecked = result.RangeType == "2";
                GroupChecked = ShareTbGroupList.Any(g => g.IsChecked);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 提交分享设置
        /// </summary>
        public bool SubmitShareTbData(string shareUsers)
        {
            try
            {
                // All wins over school, school over groups; with nothing checked "1" is still
                // sent.
                string rangeType = AllStationChecked ? "3" : SchoolChecked ? "2" : "1";
                // groupids holds the checked group ids joined by commas even when the range is 3
                // or 2: ids 4 and 9 give "4,9", none gives "".
                var parameters = new Dictionary<string, string>
                {
                    { "userid", mUserId },
                    { "tbid", mTextBookId },
                    { "shareusers", shareUsers },
                    { "rangetype", rangeType },
                    { "groupids", string.Join(",", ShareTbGroupList.Where(g => g.IsChecked).Select(g => g.Id)) }
                };
                string json = WebRequestHelper.HttpPostRequest("ShareBookManage/SetShareTextbookGroup.ashx", parameters);
                var result = JsonConvert.DeserializeObject<ShareBookResult>(json);
                // Only ResultFlag 1 counts as success; a null reply or any other flag is false.
                return result != null && result.ResultFlag == 1;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return false;
            }
        }
    }
}

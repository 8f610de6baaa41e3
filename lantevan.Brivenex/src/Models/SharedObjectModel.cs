using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 共享对象: the school and the user's groups a courseware is shared with (or, in the shared
    /// list, filtered by).
    /// </summary>
    public class SharedObjectModel : NotificationObject
    {
        private bool _isSchoolShared;
        private bool _isGroupShared;
        private List<SharedGroupInfoModel> _groupsInfoModel = new List<SharedGroupInfoModel>();

        /// <summary>
        /// 共享到校本
        /// </summary>
        public bool IsSchoolShared
        {
            get { return _isSchoolShared; }
            set
            {
                _isSchoolShared = value;
                RaisePropertyChanged(() => IsSchoolShared);
                RaisePropertyChanged(() => IsNeedShared);
            }
        }

        /// <summary>
        /// 共享到我的群组
        /// </summary>
        public bool IsGroupShared
        {
            get { return _isGroupShared; }
            set
            {
                _isGroupShared = value;
                RaisePropertyChanged(() => IsGroupShared);
                RaisePropertyChanged(() => IsNeedShared);
            }
        }

        /// <summary>
        /// 我的群组
        /// </summary>
        public List<SharedGroupInfoModel> GroupsInfoModel
        {
            get { return _groupsInfoModel; }
            set
            {
                _groupsInfoModel = value ?? new List<SharedGroupInfoModel>();
                RaisePropertyChanged(() => GroupsInfoModel);
            }
        }

        /// <summary>
        /// A share category is chosen: the school, or the groups with at least one group checked.
        /// </summary>
        public bool IsNeedShared => IsSchoolShared || (IsGroupShared && GroupsInfoModel.Any(p => p.IsChecked));

        /// <summary>
        /// Back to everything: the school and every group.
        /// </summary>
        public void Restore()
        {
            GroupsInfoModel.ForEach(p => p.IsChecked = true);
            IsSchoolShared = true;
            IsGroupShared = true;
        }

        /// <summary>
        /// The chosen groups as the courseware service takes them: the school (the user's
        /// organisation) and the checked groups, each shared in the given way.
        /// </summary>
        public List<SharedGroupInfoModel> ToBrivenexGroupFilter(ShareGourpType type)
        {
            var result = new List<SharedGroupInfoModel>();
            if (IsSchoolShared)
            {
                result.Add(new SharedGroupInfoModel { GroupID = CommonParamter.Instance.OrgID, GroupName = ConstValues.SCHOOL_GROUP_NAME, ShareGourp = type });
            }
            if (IsGroupShared)
            {
                result.AddRange(GroupsInfoModel.Where(p => p.IsChecked)
                    .Select(p => new SharedGroupInfoModel { GroupID = p.GroupID, GroupName = p.GroupName, ShareGourp = type }));
            }
            return result;
        }
    }
}

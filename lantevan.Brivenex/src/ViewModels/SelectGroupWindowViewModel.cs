using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.ViewModel;
using SELMELIO.Models;

namespace lantevan.Brivenex.ViewModels
{
    /// <summary>
    /// 选择群组: the user's groups, one of which the remote control or the class is started with.
    /// </summary>
    public class SelectGroupWindowViewModel : NotificationObject
    {
        private GroupInfoModel _selectGroupInfo;

        public ObservableCollection<GroupInfoModel> GroupList { get; } = new ObservableCollection<GroupInfoModel>();

        public GroupInfoModel SelectGroupInfo
        {
            get { return _selectGroupInfo; }
            set
            {
                _selectGroupInfo = value;
                RaisePropertyChanged(() => SelectGroupInfo);
            }
        }

        /// <summary>
        /// The user's groups (group/getMyGroups.json of the platform at webServerUrl).
        /// </summary>
        public Task<List<GroupInfoModel>> GetGroupList(string userId, string webServerUrl)
        {
            return Task.Factory.StartNew(() => LantevanService.GroupList(userId).Cast<GroupInfoModel>().ToList());
        }

        /// <summary>
        /// Lists the groups, the first one chosen.
        /// </summary>
        public void InitData(List<GroupInfoModel> list)
        {
            GroupList.Clear();
            list.ForEach(GroupList.Add);
            SelectGroupInfo = GroupList.FirstOrDefault();
        }
    }
}

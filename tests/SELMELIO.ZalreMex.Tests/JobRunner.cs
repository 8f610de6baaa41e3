using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using SELMELIO.CalveNix;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Commands;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.ZalreMex.Transfer;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.Tests
{
    /// <summary>Runs the web-asking jobs inside a ConfiguredDomain, on the given database file.</summary>
    public class JobRunner : MarshalByRefObject
    {
        /// <summary>The upload ids, the download ids and the ids left in the local store.</summary>
        public string[][] CloudSyncLists(string dbPath, string userId, string tbId)
        {
            using (var conn = new SQLiteConnection(dbPath))
            {
                SQLiteHelper.SqliteConn = conn;
                var lists = new TransferListDataAccess().GetUserResList(userId, tbId);
                var left = new UserResourceDataAccess().GetUserResourcesByUserID(userId);
                return new[]
                {
                    lists.Item1.Select(r => r.ID).OrderBy(i => i).ToArray(),
                    lists.Item2.Select(r => r.ID).OrderBy(i => i).ToArray(),
                    left.Select(r => r.ID).OrderBy(i => i).ToArray()
                };
            }
        }

        /// <summary>The ids of the user's resources of the book as 我的资源 lists them online, or null when the list failed.</summary>
        public string[] OnlineUserResIds(string dbPath, string userId, string tbId)
        {
            using (var conn = new SQLiteConnection(dbPath))
            {
                SQLiteHelper.SqliteConn = conn;
                return UserResourcesManager.Instance.GetUserResList(true, userId, tbId, true)?.Select(r => r.ID).OrderBy(i => i).ToArray();
            }
        }

        /// <summary>The picture address of the only topic the web server lists (专题), its pictures on a COMB device of that service type.</summary>
        public string TopicPicture(string host, int port, int serviceType)
        {
            RequestUrls.AppendWebDevice(DeviceFlags.COMB, new DeviceModel { Host = host, Port = port, RootUrl = "/res/", ServiceType = serviceType });
            return SubjectRequestCommand.SubjectOrActivityList("subject").Single().NormalImageSource;
        }

        /// <summary>Whether the textbook download gets the book's information from the web server.</summary>
        public bool HasTextbookInfo(string tbId)
        {
            return new TransTBInfos().GetTextbookInfoFromWeb(tbId) != null;
        }

        /// <summary>Deletes every stored resource of the user from this machine and the cloud (删除云端).</summary>
        public void DeleteAllToCloud(string dbPath, string userId)
        {
            using (var conn = new SQLiteConnection(dbPath))
            {
                SQLiteHelper.SqliteConn = conn;
                new MyResesViewModel().DeleteUserResource(new UserResourceDataAccess().GetUserResourcesByUserID(userId).ToList(), true);
            }
        }

        /// <summary>Starts the book list refresh and waits until book b3's chapter is stored; the listed books as "id:name" and the chapter ids of b1 and b3.</summary>
        public string[] RefreshBookList(string dbPath)
        {
            using (var conn = new SQLiteConnection(dbPath))
            {
                SQLiteHelper.SqliteConn = conn;
                new TextBookInfoDataHelper().UpdatTextBookInfoAsync();
                var chapters = new ChaptersDataAccess();
                for (int i = 0; i < 200 && chapters.GetChaptersByTbId("b3").Count == 0; i++)
                {
                    Thread.Sleep(50);
                }
                return new SELMELIO.Data.TextBookInfoDataAccess().GetAllTextBookInfo().Select(b => b.Id + ":" + b.Name).OrderBy(b => b)
                    .Concat(chapters.GetChaptersByTbId("b1").Concat(chapters.GetChaptersByTbId("b3")).Select(c => c.ID)).ToArray();
            }
        }

        /// <summary>What the share dialog's group list start gives (empty on success), then the listed groups as "id:checked".</summary>
        public string[] ShareGroups(string userId, string initGroupIds)
        {
            var vm = new GroupInfoViewModel();
            string message = vm.Init(userId, initGroupIds);
            return new[] { message }.Concat(vm.GroupList.Select(g => g.GroupID + ":" + g.IsChecked)).ToArray();
        }

        /// <summary>The names of the hot recite resources of the given type (美文朗读's 热点推荐).</summary>
        public string[] HotRecites(string type)
        {
            var list = BeautifulReciteCommand.HotResource(type).ResList;
            return list == null ? new string[0] : list.Select(r => r.ResName).ToArray();
        }

        /// <summary>Asks the registration SMS code for the phone, then registers; the code's mark and the new user's id.</summary>
        public int[] Register(string phone, string smsCode, string password)
        {
            var vm = new UserResigterViewModel { PhoneNumber = phone, PhoneIdCode = smsCode, Password = password };
            int mark = vm.GetPhoneCodeAsync().Result[0].Mark;
            return new[] { mark, vm.UserRegisterAsync().Result[0].UserId };
        }

        /// <summary>Starts the refresh and waits until constant 3 and the new content of 1 are stored; the contents of 1, 2 and 3.</summary>
        public string[] RefreshConstants(string dbPath, string dataDir)
        {
            using (var conn = new SQLiteConnection(dbPath))
            {
                SQLiteHelper.SqliteConn = conn;
                UtilityHelper.DataDirectory = dataDir;
                new ConstDatasHelper().UpdateConstsAsync();
                var constants = new ConstantsDataAccess();
                for (int i = 0; i < 200 && (constants.GetConstantsByID(3) == null || constants.GetConstantsByID(1).Content != "new"); i++)
                {
                    Thread.Sleep(50);
                }
                return new[] { 1, 2, 3 }.Select(id => constants.GetConstantsByID(id)?.Content).ToArray();
            }
        }

        /// <summary>Runs the refresh to its end; the cascade file's content and constant 3's content.</summary>
        public string[] RefreshCascade(string dbPath, string dataDir)
        {
            using (var conn = new SQLiteConnection(dbPath))
            {
                SQLiteHelper.SqliteConn = conn;
                UtilityHelper.DataDirectory = dataDir;
                var helper = new ConstDatasHelper();
                helper.UpdateConstsAsync();
                var worker = (BackgroundWorker)typeof(ConstDatasHelper).GetField("mWorkerUpdate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(helper);
                for (int i = 0; i < 200 && worker.IsBusy; i++)
                {
                    Thread.Sleep(50);
                }
                return new[] { File.ReadAllText(Path.Combine(UtilityHelper.GetAesEncDir(), "LANTEVAN_PXXN_B_KA_A4_XD.JSON")), new ConstantsDataAccess().GetConstantsByID(3)?.Content };
            }
        }
    }
}

/*
 * Reads a local JSON catalogue of activities once, when the view model is built, groups its labs
 * into tabs by group name, and exposes commands that open a game in a GameCefWindow. Editing takes
 * a lab from the tab content, gives it a fresh UUID and opens it in edit mode. Playing asks the
 * user for a saved .ca file and reopens that lab with its stored Data passed as "savedata". Both
 * commands clear the player page's savedata cookie before navigating, and both pass the game URL,
 * URL-encoded, as the acurl parameter of the offline player page.
 */
using SELMELIO.Utilities;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism;
using System.Windows;
using System.IO;
using SELMELIO.Cef.Utils;
using lantevan.Brivenex.Windows;

namespace lantevan.Brivenex.ViewModels
{
    /// <summary>
    /// 课堂活动模型（模型）
    /// </summary>
    public class ClassroomActivitiesViewModel : NotificationObject
    {
        #region 属性

        /// <summary>
        /// 获取或设置标题/游戏集合
        /// </summary>
        public ObservableCollection<TabItem> Tabs { get; set; }

        /// <summary>
        /// 活动数据文件地址
        /// </summary>
        private string _activitiesDataFileName => Path.Combine(ConstValues.LOCAL_ACTIVITIES_PATH, "data.json");

        /// <summary>
        /// 播放地址
        /// </summary>
        private string _playerH5Url => NbParameters.Instance.OfflineWebUrl + "activities/index.html";

        /// <summary>
        /// 编辑活动命令
        /// </summary>
        public ICommand EditCommand { get; set; }

        /// <summary>
        /// 播放活动命令
        /// </summary>
        public ICommand PlayCommand { get; set; }

        #endregion

        #region 构造

        /// <summary>
        /// 类<see cref="ClassroomActivitiesViewModel"/>的新实例
        /// </summary>
        public ClassroomActivitiesViewModel()
        {
            // The file is read synchronously in the constructor, so a missing or malformed
            // data.json throws here and the view model is never created.
            var classType = JsonConvert.DeserializeObject<ClassroomActiveModel>(File.ReadAllText(_activitiesDataFileName, Encoding.UTF8));
            // GroupBy orders groups by first appearance and keeps file order inside each group.
            // For example, labs in groups A, B, A give tab A with two labs, then tab B with one.
            var data = classType.LabList.GroupBy(p => p.GroupName);

            this.Tabs = new ObservableCollection<TabItem>();
            var tabs = data.Select(p => new TabItem()
            {
                Header = p.Key,
                Content = p.ToList()
            });

            this.Tabs.AddRange(tabs);

            this.EditCommand = new DelegateCommand<LabList>(this.DoEditing);
            this.PlayCommand = new DelegateCommand(this.DoPlaying);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 执行播放
        /// </summary>
        private void DoPlaying()
        {
            //打开文件选择框
            var dialog = new OpenFileDialog()
            {
                Title = "打开",
                Filter = "文件|*.ca",
            };
            var result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool. Cancelling gives false and leaves without
            // reading a file or touching cookies.
            if (!result.Value) return;
            var lab = JsonConvert.DeserializeObject<LabList>(File.ReadAllText(dialog.FileName, Encoding.UTF8));
            // The parameters are appended with '&', so the query's '?' must already be part of
            // GAME_DOMAIN or lab.Url. Play reuses the UUID stored in the file rather than making a
            // new one.
            var url = ConstValues.GAME_DOMAIN + lab.Url + "&uuid=" + lab.UUID + "&meeting=true&teacher=true";
            var window = new GameCefWindow() {Owner = Application.Current.MainWindow, Data = lab};

            // Encoding the whole game URL escapes its '?', '&' and '=' so it travels as the single
            // acurl value of the player page instead of splitting into the page's own parameters.
            url = HttpUtility.UrlEncode(url, Encoding.UTF8);
            var dictionary = new Dictionary<string, string>();
            dictionary.Add("savedata", lab.Data);
            // Runs before navigation, so a savedata cookie left by an earlier session is gone
            // before the page loads.
            this.DeleteCookie();
            window.NavigateToPlayerGame(_playerH5Url + "?acurl=" + url, dictionary);
            window.Show();
        }

        /// <summary>
        /// 执行编辑
        /// </summary>
        /// <param name="obj"></param>
        private void DoEditing(LabList obj)
        {
            // The command may fire without a bound lab; then nothing opens.
            if (obj == null) return;
            //添加uuid
            obj.UUID = Guid.NewGuid().ToString("N");
            // The UUID was just written onto the shared LabList, so the item in the tab keeps the
            // newest id. Edit mode adds edit and crossScreenHidden and sends no savedata.
            var url = $"{ConstValues.GAME_DOMAIN}{obj.Url}&uuid={obj.UUID}&edit=true&teacher=true&crossScreenHidden=true";

            var window = new GameCefWindow() {Owner = Application.Current.MainWindow, Data = obj};

            url = HttpUtility.UrlEncode(url, Encoding.UTF8);
            this.DeleteCookie();
            window.NavigateToEditGame(_playerH5Url + "?acurl=" + url);
            window.Show();
        }
        /// <summary>
        /// 删除cookie
        /// </summary>
        private void DeleteCookie()
        {
            // Removes only the "savedata" cookie scoped to the player page URL, then refreshes the
            // cookie state.
            CefExtensions.DeleteCefCookie(_playerH5Url, "savedata");
            CookieHelper.RefreshCookies();
        }
        #endregion

    }
    /// <summary>
    /// Tab选项（模型）
    /// </summary>
    public sealed class TabItem
    {
        /// <summary>
        /// 获取或设置标题
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// 获取或设置活动
        /// </summary>
        public List<LabList> Content { get; set; }
    }
}

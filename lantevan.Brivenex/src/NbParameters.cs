/*
 * Keeps the process-wide state of the resource module in one lazily created instance: visibility
 * of tabs and menus, the user's official or shared status, activated book ids, and the local
 * offline service. Initialize must run before the tab and menu lists are read, and it calls
 * LantevanService to fill the user flags and the book list. StartOfficeService reads the port from
 * the offline config, records the local URL and launches the start script. ShutDownOfficeService
 * kills that process and runs the shutdown script. Setters raise PropertyChanged so bound views
 * follow changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Extensions;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;
using SELMELIO.Configuration;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using lantevan.sdk.utility.Interfaces;
using SELMELIO.LantevanUtility;

namespace lantevan.Brivenex
{
    public class NbParameters : INotifyPropertyChanged
    {
        #region 参数

        private static NbParameters _instance;
        private static readonly object _locker = new object();
        private WindowState _windowState;
        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both saw null from each creating one.
        /// </summary>
        public static NbParameters Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                            _instance = new NbParameters();
                    }
                }

                return _instance;
            }
        }
        public IDataStatistic DataStatistic { get; set; }
        /// <summary>
        /// Defaults to true. The setter raises PropertyChanged even when the value is unchanged.
        /// </summary>
        private bool _killMe = true;
        public bool KillMe
        {
            get { return _killMe; }
            set
            {
                _killMe = value;
                OnPropertyRaised("KillMe");
            }
        }
        private bool _hasLantevanClass = true;


        public WindowState WindowState
        {
            get { return _windowState; }
            set
            {
                _windowState = value;
                OnPropertyRaised("WindowState");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised with literal names, so renaming a property means updating its string too.
        /// </summary>
        private void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        #endregion
        /// <summary>
        /// 点读平台地址
        /// </summary>
        public string LantevanWebServerUrl { get; set; } = ConfigHelper.WebServerUrl;

        /// <summary>
        /// 教师激活图书列表
        /// </summary>
        public List<string> ActivatedBooksIdList { get; set; } = new List<string>();
        /// <summary>
        /// 点读平台Token
        /// </summary>
        public Responses.OnlinePlayerTokenResponse OnlineToken { get; set; } = new Responses.OnlinePlayerTokenResponse();

        public string SelmelioPruductId { get; private set; }
        public bool IsLantevanOfficalUser { get; set; }
        public bool IsLantevanSharedUser { get; set; }


        public BrivenexResource BrivenexResourceConfig { get; set; } = new BrivenexResource();


        #region 离线nb需要初始化的为止

        /// <summary>
        /// Set by StartOfficeService. It stays null until then, which ShutDownOfficeService checks
        /// before killing.
        /// </summary>
        private Process _nbOfflineProcess { get; set; }
        public bool HasLantevanClass
        {
            get { return _hasLantevanClass; }
            set
            {
                _hasLantevanClass = value;
                OnPropertyRaised("HasLantevanClass");
            }
        }
        public bool StartOpenWithAssFile { get; set; }
        public string AssFile { get; set; } = string.Empty;
        public void StartOfficeService()
        {
            // The config text is split on '=' and only the part after the last one is kept, with
            // every space removed, then parsed as JSON. For text like x = {"a": 1}, the parsed
            // part is {"a":1}.
            string[] lines = File.ReadAllText(ConstValues.OFFLINE_NB_CONFIG).Split('=');
            var config = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.BriveNexConfig>(lines.Last().Replace(" ", ""));
            // Set before the start script runs, so it holds the configured port even if the launch
            // then fails.
            OfflineWebUrl = "http://localhost:" + config.Port + "/";

            _nbOfflineProcess = ProcessHelper.StartWithoutWindow(ConstValues.OFFLINE_NB_START_EXE, string.Empty, string.Empty, ConstValues.OFFLINE_NB);
        }
        /// <summary>
        /// Default used until StartOfficeService replaces it with the port read from the config.
        /// </summary>
        public string OfflineWebUrl = "http://localhost:8080/";
        #endregion
        public void ShutDownOfficeService()
        {
            // Kills the launched script process if there is one, then runs the shutdown script.
            // Any exception from either step is swallowed, so callers never see a failure.
            try
            {
                if (_nbOfflineProcess != null)
                {
                    _nbOfflineProcess.Kill();
                }
                ProcessHelper.StartWithoutWindow(ConstValues.OFFLINE_NB_SHUT_EXE, string.Empty, string.Empty, ConstValues.OFFLINE_NB);
            }
            catch (Exception)
            {
            }
        }
        #region Web交互部分 显示隐藏控件

        public ControlSetting WaitUCSetting { get; set; } = new ControlSetting();
        #endregion

        #region 初始化
        /// <summary>
        /// Every parameter is optional. A null or empty list hides nothing, and a missing book list
        /// falls back to fetching activated books from the service.
        /// </summary>
        public void Initialize(List<BrivenexResourceType> lstHideTab = null, List<MyCoursewareMenu> lstHideMyCoursewareMenu = null, List<string> lstBookid = null)
        {
            #region 调整资源浏览的菜单等级
            // Only the GuangXi branch restyles the waiting control; other branches keep
            // ControlSetting's defaults.
            if (SdkConstants.PROJECT_BRANCH_TYPE == SELMELIO.Enums.ProjectBranchEnum.GuangXi)
            {
                WaitUCSetting.Background = "#000000";
                WaitUCSetting.Opacity = 0.2;
                WaitUCSetting.Width = 200;
                WaitUCSetting.Height = 200;
            }
            #endregion
            #region 菜单tab
            // Rebuilt from scratch on each call, with one visible tab per BrivenexResourceType
            // value in enum order. Tabs hidden by an earlier call become visible again unless they
            // are listed again.
            BrivenexResourceConfig.TabList = Enum.GetValues(typeof(BrivenexResourceType))
                .Cast<BrivenexResourceType>().Select(p => new BrivenexResourceTab { Title = p.Description(), Visible = true, Id = p }).ToList();

            if (lstHideTab != null && lstHideTab.Count > 0)
            {
                BrivenexResourceConfig.TabList.ForEach(a =>
                {
                    if (lstHideTab.Contains(a.Id))
                    {
                        a.Visible = false;
                    }
                });
            }
            #endregion
            #region 工具栏部分
            //工具栏菜单
            CoursewareTabMenu.MyCourseware = Enum.GetValues(typeof(MyCoursewareMenu))
                .Cast<MyCoursewareMenu>().Select(p => new MyCoursewareMenuModel { Title = p.Description(), Visible = Visibility.Visible, MenuType = p }).ToList();

            // Same pattern for the toolbar menu, hiding entries with Visibility.Collapsed instead
            // of a boolean.
            if (lstHideMyCoursewareMenu != null && lstHideMyCoursewareMenu.Count > 0)
            {
                CoursewareTabMenu.MyCourseware.ForEach(a =>
                {
                    if (lstHideMyCoursewareMenu.Contains(a.MenuType))
                    {
                        a.Visible = Visibility.Collapsed;
                    }
                });
            }
            #endregion

            // Runs after the menus are built and calls LantevanService synchronously for the user
            // flags and book ids.
            InitializeLantevanOfficalUser(lstBookid);
        }

        public CoursewareTabMenuMainModel CoursewareTabMenu { get; set; } = new CoursewareTabMenuMainModel();


        /// <summary>
        /// 初始化用户是否为官方用户
        /// </summary>
        private void InitializeLantevanOfficalUser(List<string> lstBookid = null)
        {
            SelmelioPruductId = ConfigManager.AppSettings["ProductId"];
            var response = LantevanService.OfficalUserList();
            IsLantevanOfficalUser = response.IsLantevanOfficalUser;
            IsLantevanSharedUser = response.IsLantevanSharedUser;
            // Supplied ids are appended to the existing list, while both service branches below
            // replace the list outright.
            if (lstBookid != null && lstBookid.Count > 0)
            {
                ActivatedBooksIdList.AddRange(lstBookid);
            }
            else
            {
                if (SdkConstants.PROJECT_BRANCH_TYPE == SELMELIO.Enums.ProjectBranchEnum.GuangXi)
                {
                    var result = LantevanService.GetActivityBooksGuangXi();
                    ActivatedBooksIdList = result.BookList.Select(p => p.BookId.ToString()).ToList();
                }
                else
                {
                    var result = LantevanService.LantevanUserActivedBooks(CommonParamter.Instance.LoginUserId);
                    ActivatedBooksIdList = result.BookList.Select(p => p.BookId.ToString()).ToList();
                }
            }
        }
        #endregion
    }
}

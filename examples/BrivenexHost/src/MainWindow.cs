using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using lantevan.Brivenex.Views.Standard;
using Newtonsoft.Json;
using SELMELIO.Logs;
using SELMELIO.Models;

namespace BrivenexHost
{
    /// <summary>
    /// The host's main window: the module's main screen (备课: my, official and shared coursewares,
    /// the recycle bin), and the three members the module calls on the main window to start an
    /// interactive class.
    /// </summary>
    public class MainWindow : Window
    {
        /// <summary>
        /// 互动课堂程序, started beside the host when it is there.
        /// </summary>
        public const string LANTEVAN_CLASS_EXE = "LantevanClass.exe";

        private readonly Dictionary<string, object> _classParameters = new Dictionary<string, object>();

        public MainWindow()
        {
            Title = "课件";
            Width = 1280;
            Height = 800;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = new PrepareLessonsView();
        }

        public void InitialLantevanClassParameter(string bookId, string chapterId, string chapterName)
        {
            _classParameters["bookId"] = bookId;
            _classParameters["chapterId"] = chapterId;
            _classParameters["chapterName"] = chapterName;
        }

        public void InitialLantevanClassGroupInfo(GroupInfoModel groupInfo, List<GroupUserInfoModel> groupUserInfoList, bool isSharedScreen, string courseware)
        {
            _classParameters["group"] = groupInfo;
            _classParameters["students"] = groupUserInfoList;
            _classParameters["isSharedScreen"] = isSharedScreen;
            _classParameters["courseware"] = courseware;
        }

        /// <summary>
        /// Starts the class program with the parameters given (as JSON in one argument); without it
        /// the user is told.
        /// </summary>
        public void StartLantevanClassExe()
        {
            var exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, LANTEVAN_CLASS_EXE);
            if (!File.Exists(exe))
            {
                LogHelper.Instance.Info("互动课堂程序不存在：" + exe);
                MessageBox.Show(this, "未安装互动课堂程序。", Title);
                return;
            }
            var json = JsonConvert.SerializeObject(_classParameters).Replace("\"", "\\\"");
            Process.Start(exe, "\"" + json + "\"");
        }
    }
}

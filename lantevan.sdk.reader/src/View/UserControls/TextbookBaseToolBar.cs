/*
 * Base toolbar for the textbook reader. It exposes public Action callbacks for a host to assign,
 * and holds the pen colour and pen model, whose setters call overridable hooks. It also builds and
 * launches the list of external tools. GetToolsModelData fills ToolsViewModel.ToolList from the
 * enabled apps that match the current textbook ID. OpenTool launches one entry after CloseAllTool
 * has shut the dialogs and processes left by earlier launches. Processes are kept in the static
 * ToolsProcesses list, shared by every toolbar instance, and several virtual methods here are
 * empty hooks for derived toolbars.
 */
using SELMELIO.ZalreMex.Common;
using SELMELIO.Models;
using SELMELIO.DataAnalytics.Models;
using SELMELIO.Logs;
using SELMELIO.OsInfo;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using SELMELIO.Windows;
using lantevan.sdk.models;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility;
using lantevan.sdk.utility.View;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using selmelioReader = SELMELIO.Reader.View.UserControls.Reader;
using lantevan.sdk.reader.View.Textbook;
using System.Web;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using static System.Net.Mime.MediaTypeNames;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 课本工具基本界面
    /// </summary>
    public class TextbookBaseToolBar : UserControl
    {
        #region callback

        #region Common
        /// <summary>
        /// 打开课程目录回调
        /// </summary>
        public Action<object, RoutedEventArgs> OnClickShowChapterList;
        /// <summary>
        /// 点击放大
        /// </summary>
        public Action OnClickZoomIn;
        /// <summary>
        /// 点击缩小
        /// </summary>
        public Action OnClickZoomOut;
        /// <summary>
        /// 恢复 现已用于 回到批注态
        /// </summary>
        public Action OnClickRestore;
        /// <summary>
        /// 页面布局
        /// </summary>
        public Action OnClickChangePageLayout;
        /// <summary>
        /// 是否显示批注
        /// </summary>
        public Action OnClickShowOrHideAnnots;
        /// <summary>
        /// 是否显示热区
        /// </summary>
        public Action OnClickShowOrHideHotZone;
        /// <summary>
        /// 退出
        /// </summary>
        public Action OnClickExit;
        /// <summary>
        /// 点击下载
        /// </summary>
        public Action OnClickDownloadZip;
        /// <summary>
        /// 班级资源
        /// </summary>
        public Action OnClickClass;

        /// <summary>
        /// 工具展开
        /// </summary>
        public Action<bool> OnMoreTools;
        /// <summary>
        /// 侧边菜单展开，参数为true时展开，false关闭
        /// </summary>
        public Action<bool> OnClickSideMenu;

        /// <summary>
        /// 笔记回调
        /// </summary>
        public Action OnClickNoteList;

        /// <summary>
        /// 查找回调
        /// </summary>
        public Action OnClickAuditList;

        /// <summary>
        /// 打开白板回调
        /// </summary>
        public Action OnClickWhiteBoard;

        /// <summary>
        /// 课堂资源全屏回调
        /// </summary>
        public Action OnClickFullScreen;

        /// <summary>
        /// 打开嵌入菜单回调
        /// </summary>
        public Action OnClickEmbedPop;

        /// <summary>
        /// 鼠标点击回调
        /// </summary>
        public Action OnSetMouseClick;

        /// <summary>
        /// Backing value for SelectDrawModel, starting at 0.
        /// </summary>
        private int mSelectDrawModel = 0;

        /// <summary>
        /// logo
        /// </summary>
        public Action OnLogoClick;
        #endregion

        #region Draw
        /// <summary>
        /// 擦除
        /// </summary>
        public Action OnClickErase;
        /// <summary>
        /// 铅笔
        /// </summary>
        public Action OnClickDraw;
        /// <summary>
        /// 放大镜
        /// </summary>
        public Action OnClickMagnifier;
        /// <summary>
        /// 下课
        /// </summary>
        public Action OnClickClassOver;
        /// <summary>
        /// 撤销
        /// </summary>
        public Action OnClickRevert;

        /// <summary>
        /// 选择颜色回调
        /// </summary>
        public Action<System.Windows.Media.SolidColorBrush> SelectColorHandler;
        public Action<int> SelectPenModelHandler;

        public Action<Point, SELMELIO.Enums.UserDrawOpreateType, int> OnClickAddPath;

        /// <summary>
        /// 选择
        /// </summary>
        public Action OnClickSelect;
        /// <summary>
        /// 退出绘制
        /// </summary>
        public Action OnClickExitDraw;
        /// <summary>
        /// 最小化
        /// </summary>
        public Action<object, EventArgs> OnClickMin;
        /// <summary>
        /// 截图
        /// </summary>
        public Action<int> OnClickClips;
        /// <summary>
        /// 添加用户资源
        /// </summary>
        public Action<object, EventArgs> OnClickAddUserRes;
        /// <summary>
        /// 橡皮擦清空
        /// </summary>
        public Action OnRraserClearClick;
        /// <summary>
        /// PDF批注
        /// </summary>
        public Action OnPdfCommentClick;
        #endregion
        #endregion

        #region properties
       
        #region 用于读取设置（学生端没有设置栏-用后台数据，教师端有设置栏-用前台设置数据）
        /// <summary>
        /// Pen颜色
        /// </summary>
        public System.Windows.Media.SolidColorBrush SelectDrawColor
        {
            get { return mSelectDrawColor; }
            // Every assignment, even of the same brush, stores the value and then calls
            // DrawColorChanaged with it; nothing compares the new brush with the old one.
            set
            {
                mSelectDrawColor = value;
                DrawColorChanaged(mSelectDrawColor);
            }
        }

        /// <summary>
        /// Empty hook run after each SelectDrawColor assignment; its parameter shadows the field of
        /// the same name and carries the new brush.
        /// </summary>
        protected virtual void DrawColorChanaged(System.Windows.Media.SolidColorBrush mSelectDrawColor)
        {

        }

        /// <summary>
        /// Pen笔型
        /// </summary>
        public int SelectDrawModel
        {
            get { return mSelectDrawModel; }
            // As with SelectDrawColor, every assignment calls DrawModelChanaged with the new
            // value, with no check against the previous one.
            set
            {
                mSelectDrawModel = value;
                DrawModelChanaged(mSelectDrawModel);
            }
        }

        protected virtual void DrawModelChanaged(int model)
        {

        }
        #endregion

        #region Tools
        /// <summary>
        /// Wraps toolsViewModel, which starts as a new ToolsMenuViewModel; after a replacement,
        /// GetToolsModelData and ChanageAuditBtnState write to the new instance.
        /// </summary>
        public lantevan.sdk.reader.ViewModel.ToolsMenuViewModel ToolsViewModel
        {
            get { return toolsViewModel; }
            set
            {
                toolsViewModel = value;
            }
        }
        #endregion
        #endregion

        #region vars
        private lantevan.sdk.reader.ViewModel.ToolsMenuViewModel toolsViewModel = new lantevan.sdk.reader.ViewModel.ToolsMenuViewModel();

        public Geometry UserSelectPathGeometry { get; set; }

        /// <summary>
        /// 是否是双页
        /// </summary>
        public bool IsDoubleSheet { get; set; } = true;
        /// <summary>
        /// Starts as black, so SelectDrawColor returns a brush even before any assignment.
        /// </summary>
        private System.Windows.Media.SolidColorBrush mSelectDrawColor = new System.Windows.Media.SolidColorBrush(Colors.Black);

        /// <summary>
        /// Static, so all toolbar instances share one list of processes started by StartToolExe;
        /// CloseAllTool kills those still running and empties it.
        /// </summary>
        public static List<Process> ToolsProcesses = new List<Process>();

        public bool IsPopOpened { get; set; }
        #endregion

        #region public methods

        /// <summary>
        ///  显示作答/听力按钮
        /// </summary>
        /// <param name="resSwitch"></param>
        public virtual void SetResSwitchBtnText(bool resSwitch)
        {

        }

        public virtual void SetHotZoneBtnColor(bool hotZoneSwitch)
        {
        }

        /// <summary>
        /// 制作教师电子讲义的页面显示方式
        /// </summary>
        /// <param name="v"></param>
        public virtual void SetPageLayoutBtnText(bool v)
        {
        }

        /// <summary>
        /// Rebuilds the tool list from scratch on each call and sets whether the tool button is
        /// enabled from the resulting count.
        /// </summary>
        internal virtual void GetToolsModelData()
        {
            try
            {
                // The list is replaced before any early return, so with no reader, no textbook ID
                // or no enabled apps it stays empty and the finally block disables the tool
                // button.
                this.ToolsViewModel.ToolList = new MetaList();

                if (BaseBookReader.Instance == null || string.IsNullOrEmpty(BaseBookReader.Instance.TextbookID))
                    return;
                //工具添加
                List<string> appids = AppUpdateHelper.Instance.GetEnabledAppIds();
                if (appids.Count == 0)
                    return;
                // Both codes are cut from fixed positions in the textbook ID: for an ID starting
                // "A123", termCode is "1" (index 1) and gradeCode is "23" (indexes 2 and 3). An ID
                // shorter than four characters makes Substring throw; the finally block still runs
                // before the exception leaves the method.
                string gradeCode = BaseBookReader.Instance.TextbookID.Substring(2, 2);
                string termCode = BaseBookReader.Instance.TextbookID.Substring(1, 1);
                foreach (var appId in appids)
                {
                    // Enabled IDs with no matching entry in Apps are skipped.
                    AppEntity entity = AppUpdateHelper.Instance.Apps.FirstOrDefault(p => p.appId == appId);
                    if (entity == null)
                        continue;

                    // An empty XkList places no restriction; otherwise the app is listed only when
                    // the list contains gradeCode. XdList filters on termCode in the same way
                    // below.
                    if (entity.XkList.Count > 0 && !entity.XkList.Contains(gradeCode))
                    {
                        continue;
                    }

                    if (entity.XdList.Count > 0 && !entity.XdList.Contains(termCode))
                    {
                        continue;
                    }

                    MetaModel sub = new MetaModel();
                    sub.Id = entity.appId;
                    sub.Value = entity.Title;
                    sub.LantevanFontContent = entity.icon;
                    sub.path = entity.path;
                    sub.exeName = entity.exeName;
                    //根据工具状态设置按钮状态
                    sub.ToolStatus = AppUpdateHelper.Instance.CheckAppStatus(entity.appId);
                    sub.ToolVisibility = Visibility.Visible;

                    this.ToolsViewModel.ToolList.Add(sub);
                }
            }
            finally
            {
                //教辅按钮是否可用
                this.ToolsViewModel.IsToolButtonEnabled = (this.ToolsViewModel.ToolList.Count > 0);
            }
        }

        /// <summary>
        /// Closes what earlier launches may have left open: the resource window, every
        /// ExperimentDialog and MathToolDialog, then each recorded process that is still running.
        /// Each later group sits in its own try, so a failure is logged and the following groups
        /// still run. The CloseResWindow call sits outside any try, so an exception there leaves
        /// the method.
        /// </summary>
        public static void CloseAllTool()
        {
            BaseBookReader.Instance.mBookResHelper.CloseResWindow();

            try
            {
                var windows = lantevan.sdk.reader.Common.WinStateHelper.GetWindows(System.Windows.Application.Current);
                foreach (var window in windows.OfType<ExperimentDialog>())
                {
                    window.Close();
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
            try
            {
                var windows = lantevan.sdk.reader.Common.WinStateHelper.GetWindows(System.Windows.Application.Current);
                foreach (var window in windows.OfType<MathToolDialog>())
                {
                    window.Close();
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }

            try
            {
                foreach (var toolsProcesse in ToolsProcesses)
                {
                    // HasExited is checked first so only live processes are killed; the list is
                    // then emptied so exited entries are not visited again.
                    if (!toolsProcesse.HasExited)
                        toolsProcesse.Kill();
                }
                ToolsProcesses.Clear();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Launch path for one tool entry; CloseAllTool runs first, so open tools close even when
        /// this one turns out to be unavailable.
        /// </summary>
        protected void OpenTool(MetaModel metaModel)
        {
            try
            {
                //关闭其他所有运行的工具，防止同时多个工具运行卡顿
                CloseAllTool();
                //当工具状态不可用时，点击按钮则更新工具
                if (AppUpdateHelper.Instance.CheckAppStatus(metaModel.Id) != ToolStatus.IsActive)
                {
                    // A tool that is not ToolStatus.IsActive is not launched. The user gets an
                    // information toast, an update of this single app is requested, and the method
                    // returns, so opening the tool takes another click once it is active.
                    MessageBus.Default.Send(new ToastInfo()
                    {
                        Content = "工具正在更新，请稍候使用...",
                        IconType = ToastMessageIconType.Information
                    }, SdkConstants.MESSAGEBUS_TOKEN_INNERBOOK);
                    AppUpdateHelper.Instance.UpdateSingleApp(metaModel.Id);

                    return;
                }
                // The executable is looked for at the tool directory, then the Id, then exeName;
                // toolPathDir also becomes the working directory in StartToolExe.
                string toolPathDir = Path.Combine(LantevanPathHelper.GetToolDir(), metaModel.Id);
                string toolPath = Path.Combine(toolPathDir, metaModel.exeName);
                // Dialogs are owned by the textbook overlay. While teaching with the lesson
                // controller overlay visible, that overlay becomes the owner instead.
                Window owner = BaseBookReader.Instance.mTextbookOverlay;
                // The app type is the numeric value of the Id, with 0 passed to ToIntEx as its
                // fallback.
                SELMELIO.Enums.AppType appType = (SELMELIO.Enums.AppType)metaModel.Id.ToIntEx(0);

                if (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsTeaching && BaseBookReader.Instance.mLessonControllerOverlay != null && BaseBookReader.Instance.mLessonControllerOverlay.Visibility == Visibility.Visible)
                    owner = BaseBookReader.Instance.mLessonControllerOverlay;

                SELMELIO.Logs.LogHelper.Instance.Debug(string.Format("打开工具:{0}", appType));

                //统计工具点击次数
                BaseBookReader.Instance.DataStatistic?.OpenTool(metaModel.Id);

                // Most branches post the opening to the Dispatcher with BeginInvoke, so OpenTool
                // returns before those windows open and their exceptions fall outside this try.
                // The experiment, LaTeX and default branches run directly.
                switch (appType)
                {
                    case SELMELIO.Enums.AppType.TupianDuiBiDu:
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            BaseBookReader.Instance.mBookResHelper.OpenH5Resource(toolPath, metaModel.Id, WindowObjectType.Normal, "", null, owner: owner);
                        }));
                        break;
                    case SELMELIO.Enums.AppType.JiHeTubiao:
                    case SELMELIO.Enums.AppType.Geometer:
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // The third argument is true when not teaching.
                            BaseBookReader.Instance.OpenGGB(toolPath, metaModel.Id, !SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsTeaching);
                        }));
                        break;
                    case SELMELIO.Enums.AppType.KeQinQingWa:
                    case SELMELIO.Enums.AppType.JianDanJiXie:
                    case SELMELIO.Enums.AppType.XingXiangGuanCha:
                    case SELMELIO.Enums.AppType.GaiShuGuanCha:
                        StartExperiment(toolPath, owner);
                        break;
                    case SELMELIO.Enums.AppType.SpecialtyScoring:
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            BaseBookReader.Instance.OpenSpeechEvaluator(metaModel.Id);
                        }));
                        break;
                    case SELMELIO.Enums.AppType.DengShiShiLiu://等时时刘
                    case SELMELIO.Enums.AppType.FangKuaiQiZi:// "方块棋子":
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            BaseBookReader.Instance.mBookResHelper.OpenH5Resource(toolPath, metaModel.Id, WindowObjectType.Normal, "", null, owner: owner);
                        }));
                        break;
                    case SELMELIO.Enums.AppType.LaTeXSuanShi://LaTeX
                        StartMathTool(toolPath, owner);
                        break;
                    case SELMELIO.Enums.AppType.About:
                        var App = AppUpdateHelper.Instance.GetAppEntity(metaModel.Id);
                        // The About entry opens a web address, not a local file: the configured
                        // WebServerUrl followed by the entity's pubpath with its leading and
                        // trailing slashes trimmed, so the base URL has to end with its own
                        // separator. A null pubpath leaves only the base URL.
                        string webPath = ConfigHelper.GetKeyValue("WebServerUrl") + App.pubpath?.Trim('/');
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            BaseBookReader.Instance.mBookResHelper.OpenH5Resource(webPath, metaModel.Id, WindowObjectType.Normal, "", null, owner: owner);
                        }));
                        break;
                    default:
                        // Every other app type runs as a separate process from the tool directory.
                        StartToolExe(toolPathDir, toolPath);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure raised directly in this method is shown to the user as an error
                // toast and logged with the full exception.
                MessageBus.Default.Send(new ToastInfo()
                {
                    Content = "程序打开失败!",
                    IconType = ToastMessageIconType.Error
                }, SdkConstants.MESSAGEBUS_TOKEN_INNERBOOK);
                SELMELIO.Logs.LogHelper.Instance.Error(string.Format("程序打开失败!详情：{0}", ex));
            }
        }

        /// <summary>
        /// Shown modeless under the chosen owner; CloseAllTool later finds it by its type among the
        /// application's windows.
        /// </summary>
        private static void StartExperiment(string fileName, System.Windows.Window owner)
        {
            ExperimentDialog expDialog = new ExperimentDialog();
            expDialog.SourceFileName = fileName;
            expDialog.Owner = owner;
            expDialog.Show();
        }

        /// <summary>
        /// Same pattern as StartExperiment, so CloseAllTool closes it as a MathToolDialog.
        /// </summary>
        private static void StartMathTool(string fileName, System.Windows.Window owner)
        {
            MathToolDialog latexDialog = new MathToolDialog();
            latexDialog.SourceFileName = fileName;
            latexDialog.Owner = owner;
            latexDialog.Show();
        }

        /// <summary>
        /// Starts the tool without the shell and without a console window, records the process for
        /// CloseAllTool, then waits for its main window so it can be brought to the front.
        /// </summary>
        private static void StartToolExe(string toolPathDir, string toolPath, string args = "")
        {
            try
            {
                Process prc = System.Diagnostics.Process.Start(new ProcessStartInfo()
                {
                    FileName = toolPath,
                    UseShellExecute = false,
                    WorkingDirectory = toolPathDir,
                    CreateNoWindow = true,
                    Arguments = args
                });
                //记录程序引用
                ToolsProcesses.Add(prc);
                if (prc != null && prc.HasExited == false)
                {
                    //等待获取窗口句柄MainWindowHandle
                    DateTime s1 = DateTime.Now;
                    TimeSpan ts;
                    do
                    {
                        // Polls every 100 ms for about 3 seconds at most; Refresh is needed
                        // because Process caches MainWindowHandle. The sleeps block the calling
                        // thread for that time. Example: a tool whose window appears after 1.2 s
                        // ends the loop after about 12 passes.
                        prc.Refresh();
                        Thread.Sleep(100);
                        ts = DateTime.Now - s1;
                    } while (ts.TotalSeconds <= 3 && (prc.MainWindowHandle == IntPtr.Zero));

                    //对方进程窗口句柄为空时直接返回
                    if (prc.MainWindowHandle == IntPtr.Zero)
                    {
                        // If no window appeared in time, the process keeps running and stays in
                        // ToolsProcesses but is not brought forward.
                        return;
                    }

                    //将目标窗口设置为当前窗口
                    WinApi.SetForegroundWindow(prc.MainWindowHandle);
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
        }

        #endregion

        #region 工具栏的显示隐藏

        /// <summary>
        /// 显示工具栏
        /// </summary>
        internal virtual void ShowToolBar()
        {
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 隐藏工具栏
        /// </summary>
        internal virtual void HideToolBar()
        {
            // Collapsed rather than Hidden, so the hidden toolbar takes no layout space.
            this.Visibility = Visibility.Collapsed;
        }

        #endregion

        internal virtual void SetMagnifierVisible(bool value)
        {


        }

        internal void ChanageAuditBtnState()
        {
            // Outside internal use the audit button is Hidden, not Collapsed, so it keeps its
            // place in the layout.
            this.ToolsViewModel.IsAuditButtonVisible = CommonParamter.Instance.IsInternalUse ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// 设置收藏列表数据
        /// </summary>
        internal virtual void SetCollectionData(bool isClear = false)
        {

        }
    }
}

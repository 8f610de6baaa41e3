/*
 * Data for the system submenu. The constructor builds a list of FunctionModel entries, each with a
 * title, normal and checked image paths and a command, and the view reads the list along with a
 * height sized to it. Two entries are added only when the current user's function list holds a
 * matching key. Most commands send a named message through MessageHub. The help, contact and about
 * entries also open their single-instance windows, exit asks for confirmation and may end other
 * processes, and homework first obtains authorization when GlobalData says it is missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util.HttpEngine;

namespace SystemPlugin
{
    class SystemFuntionViewModel : INotifyPropertyChanged
    {
        private string apiErrMsg;
        /// <summary>
        /// Kept so a later homework click can close a prompt left from an earlier click before
        /// making a new one.
        /// </summary>
        AuthorizeWin authorizeWin;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Used as both the entry size and the image size of every entry, so each entry is a square
        /// of this many units.
        /// </summary>
        public double ToolBarHeight { get; set; } = 68;

        /// <summary>
        /// Filled once in the constructor. ListFunctionModel exposes this same list, so its order
        /// is the order of the Add calls below.
        /// </summary>
        private List<FunctionModel> m_ListFunctionModel = new List<FunctionModel>();

        public List<FunctionModel> ListFunctionModel
        {
            get
            {
                return m_ListFunctionModel;
            }
        }

        public double ControlHeight
        {
            get
            {
                // Three entries per row at 70 per row: 7 entries give ceil(7 / 3.0) = 3 rows and
                // 210. The constructor adds 7 to 9 entries, so this is 210 in every case built
                // here.
                return Math.Ceiling(ListFunctionModel.Count() / 3.0) * 70;
            }
        }

        public double ControlWith
        {
            get
            {
                // Equal to three times the 70 that ControlHeight uses per row.
                return 210;
            }
        }

        /// <summary>
        /// Each entry reads its command property once here, and the getters build a new
        /// RelayCommand on every read, so each entry holds its own instance. The entries differ
        /// only in title, images, command and a few margins.
        /// </summary>
        public SystemFuntionViewModel()
        {
            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize=15,//font
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "个人中心",
                NormalButtonImage = "/SystemPlugin;component/Resources/ico_geren_un.png",
                CheckButtonImage = "/SystemPlugin;component/Resources/ico_geren_ch.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = PCenterCmd
            });
            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = 15,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "应用中心",
                NormalButtonImage = "/SystemPlugin;component/Resources/ico_app_un.png",
                CheckButtonImage = "/SystemPlugin;component/Resources/ico_app_ch.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = AppCenterCmd
            });
            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = 15,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "联系客服",
                NormalButtonImage = "/SystemPlugin;component/Resources/ico_lianxi_un.png",
                CheckButtonImage = "/SystemPlugin;component/Resources/ico_lianxi_ch.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = ContractCmd
            });
            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = 15,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 6),
                TitleContent = "帮助与反馈",
                NormalButtonImage = "/SystemPlugin;component/Resources/ico_help_un.png",
                CheckButtonImage = "/SystemPlugin;component/Resources/ico_help_ch.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = HelpCmd
            });
            // The homework entry appears only when the user's function list exists and contains
            // the key pc_teacher_homework. A null list skips the entry rather than failing.
            if (GlobalData.User.functionListMap != null && GlobalData.User.functionListMap.FirstOrDefault(p => p.functionKey == "pc_teacher_homework") != null)
            {
                m_ListFunctionModel.Add(new FunctionModel()
                {
                    TitleFontSize = 15,
                    Height = ToolBarHeight,
                    Width = ToolBarHeight,
                    ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                    TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                    TitleContent = "作业",
                    NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Homework.png",
                    CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Homework_Checked.png",
                    ImgWidth = ToolBarHeight,
                    ImgHeight = ToolBarHeight,
                    ExcuteCmd = HomeworkCmd
                });
            }

            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = 15,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "最小化",
                NormalButtonImage = "/SystemPlugin;component/Resources/ico_zuixiao_un.png",
                CheckButtonImage = "/SystemPlugin;component/Resources/ico_zuixiao_ch.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = ToolBarMinimizeCmd
            });

            // This entry and the report entry after it are shifted 5 units left by a negative
            // margin.
            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = 15,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(-5, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "关于",
                NormalButtonImage = "/SystemPlugin;component/Resources/ico_about_un.png",
                CheckButtonImage = "/SystemPlugin;component/Resources/ico_about_ch.png",
                ExcuteCmd = ShowAboutCmd,
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight
            });

            // Same check as for homework, using the key pc_teacher_report, for the entry that runs
            // StudyStatisticsCmd.
            if (GlobalData.User.functionListMap != null && GlobalData.User.functionListMap.FirstOrDefault(p => p.functionKey == "pc_teacher_report") != null)
            {
                m_ListFunctionModel.Add(new FunctionModel()
                {
                    TitleFontSize = 15,
                    Height = ToolBarHeight,
                    Width = ToolBarHeight,
                    ControlMargin = new System.Windows.Thickness(-5, 0, 0, 0),
                    TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                    TitleContent = "学情分析",
                    NormalButtonImage = "/SystemPlugin;component/Resources/ico_fenxi_un.png",
                    CheckButtonImage = "/SystemPlugin;component/Resources/ico_fenxi_ch.png",
                    ImgWidth = ToolBarHeight,
                    ImgHeight = ToolBarHeight,
                    ExcuteCmd = StudyStatisticsCmd
                });
            }
            // Exit is added last, after both optional entries, with a 3-unit left margin.
            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = 15,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(3, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "退出",
                NormalButtonImage = "/SystemPlugin;component/Resources/ico_out_un.png",
                CheckButtonImage = "/SystemPlugin;component/Resources/ico_out_ch.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = ExitCmd
            });

        }

        /// <summary>
        /// Each command getter returns a new RelayCommand whose action sends one MessageHub message
        /// and returns true; this one sends TriggerPersonalCtr.
        /// </summary>
        public ICommand PCenterCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    MessageHub.Execute("TriggerPersonalCtr");
                    return true;
                });
            }
        }

        /// <summary>
        /// Sends AppCenterCmd, the same text as the property name.
        /// </summary>
        public ICommand AppCenterCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    MessageHub.Execute("AppCenterCmd");
                    return true;
                });
            }
        }

        public ICommand StudyStatisticsCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    MessageHub.Execute("OpenStudyStatistics");
                    return true;
                });
            }
        }

        /// <summary>
        /// Exit flow: the process list for one external program is taken before any dialog.
        /// Declining the ExitConfirm dialog does nothing. If that program is running, a second
        /// two-button prompt must also return OK; then every instance of it and of the download
        /// process is killed. If the program is not running, only the download processes are
        /// killed. Both killing paths then send CloseAllWin and ReleaseAndClose, in that order, and
        /// a refusal at the second prompt sends nothing.
        /// </summary>
        public ICommand ExitCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Snapshot taken before the dialogs, so a program started while they are open
                    // is not in it.
                    var count = System.Diagnostics.Process.GetProcessesByName("TanZhiKeTangGd");

                    if (MessageBoxWindow.DgShow(new ExitConfirm(), null, DialogMode.Semitransparence, DialogSize.Small) == DialogResultEx.OK)
                    {


                        if (count.Count() > 0)
                        {
                            // Only an OK result from this second prompt goes on to end processes.
                            var result = MessageBoxWindow.DgShowh($"退出将关闭爱种子课堂，请确保当前工作已保存，是否退出？", "", null,
                                DialogMode.Semitransparence, DialogSize.Smaller, "取消", "确定", "提示",
                                DialogType.TwoButtonType);
                            if (result == DialogResultEx.OK)
                            {
                                foreach (var process in count)
                                {
                                    try
                                    {
                                        // A failure to kill one process, such as one that has
                                        // already exited, is swallowed so the loop goes on to the
                                        // rest.
                                        process.Kill();
                                    }
                                    catch (Exception)
                                    {

                                    }

                                }
                                var downloadcount = System.Diagnostics.Process.GetProcessesByName("RostrumDownload");
                                foreach (var process in downloadcount)
                                {
                                    try
                                    {
                                        process.Kill();
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                                // Windows are closed before ReleaseAndClose is sent; the path
                                // below, where the program is not running, ends with the same
                                // pair.
                                MessageHub.Execute("CloseAllWin");
                                MessageHub.Execute("ReleaseAndClose");
                            }
                        }
                        else
                        {
                            // The other program is not running here, so only the download
                            // processes are ended before closing.
                            var downloadcount = System.Diagnostics.Process.GetProcessesByName("RostrumDownload");
                            foreach (var process in downloadcount)
                            {
                                try
                                {
                                    process.Kill();
                                }
                                catch (Exception)
                                {

                                }
                            }
                            MessageHub.Execute("CloseAllWin");
                            MessageHub.Execute("ReleaseAndClose");

                        }
                    }
                    // Returns true on every path that completes, whether the user exited or
                    // refused.
                    return true;
                });
            }
        }

        public ICommand ToolBarMinimizeCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    MessageHub.Execute("HideToolBar");
                    return true;
                });
            }
        }

        public ICommand ShowAboutCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // About, contact and help follow one pattern: show or reactivate the single
                    // window, then send HideSubMenuV and OpenBackGroundCanvas, in that order.
                    About.ShowWindow();
                    MessageHub.Execute("HideSubMenuV");
                    MessageHub.Execute("OpenBackGroundCanvas");
                    return true;
                });
            }
        }

        public ICommand ContractCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Contract.ShowWindow();
                    MessageHub.Execute("HideSubMenuV");
                    MessageHub.Execute("OpenBackGroundCanvas");
                    return true;
                });
            }
        }

        public ICommand HelpCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    FeedBackWindow.ShowWindow();
                    MessageHub.Execute("HideSubMenuV");
                    MessageHub.Execute("OpenBackGroundCanvas");
                    return true;
                });
            }
        }

        public ICommand HomeworkCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // With GlobalData.HWAuthorize already true, the homework message is sent at
                    // once. Otherwise a modal AuthorizeWin shows GlobalData.AuthorizeData.
                    // ClassApi.HomeworkAuthorize is called only if the user accepts, and only its
                    // success sets the flag and opens homework. A refusal or a failed call leaves
                    // the flag false, so the next click asks again.
                    if (GlobalData.HWAuthorize)
                    {
                        MessageHub.Execute("OpenHomework");
                    }
                    else
                    {
                        // An earlier prompt is closed before a new one replaces it in the field.
                        if (authorizeWin != null)
                        {
                            authorizeWin.Close();
                        }
                        authorizeWin = new AuthorizeWin(GlobalData.AuthorizeData);
                        // ShowDialog blocks until the window closes, so result is final when it is
                        // read next.
                        authorizeWin.ShowDialog();
                        if (authorizeWin.result)
                        {
                            string errMsg;
                            if (ClassApi.HomeworkAuthorize(out errMsg))
                            {
                                // Set before OpenHomework so later clicks skip the prompt.
                                GlobalData.HWAuthorize = true;
                                MessageHub.Execute("OpenHomework");
                            }
                        }

                    }

                    return true;
                });
            }
        }

    }
}

using DGBusinessContext;
using DigiBook.DataTrack;
using Rostrum.Base;
using Rostrum.Controls;
using Rostrum.Entity;
using Rostrum.Entity.DataTrack;
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Collections.Concurrent;
using WindowSwitchPlugin;
using SystemPlugin;
using DesktopTool.Commands;

namespace DesktopTool
{
    public class VerticalToolBarViewModel : INotifyPropertyChanged
    {
        private static Logger logger = LogManager.GetLogger(typeof(VerticalToolBarViewModel).FullName);

        private double m_ContentHeight;
        private double m_PositionLeft;
        private double m_PositionTop;
        private List<FunctionModel> m_ListFunctionModel = new List<FunctionModel>();
        private bool m_OnClass = false;

        private string apiErrMsg;

        Timer timerChkClass;
        Timer timerChkMsg;

        public bool m_IsOpenSubMenu;
        public SetWinHeight WinHeightChanged;
        public FrameworkElement SubMenuElement;
        public event PropertyChangedEventHandler PropertyChanged;

        public static FrameWindow frameWindow;
        public bool OnClass
        {
            get { return m_OnClass; }
            set
            {
                m_OnClass = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OnClass"));
            }
        }

        public ICommand OffClassCmd
        {
            get
            {
                return new RelayCommand(ExecuteOffClass);
            }
        }

        private bool ExecuteOffClass()
        {
            bool isLogOut = true;
            OffClassConfirm c = new OffClassConfirm((b) =>
            {
                isLogOut = b;
            });
            var res = MessageBoxWindow.DgShow(c, null, DialogMode.OnlyCloseButton, DialogSize.Auto, "", "");
            if (res == DialogResultEx.OK)
            {
                Process[] ps = Process.GetProcessesByName("TanZhiKeTangGd");
                if (ps.Count() > 0&isLogOut)
                {
                    if (MessageBoxWindow.DgShowh("退出将关闭爱种子课堂，请确保当前工作已保存，是否退出？", "", null, DialogMode.OnlyCloseButton, DialogSize.Normal, "取消", "确定", "提示") == DialogResultEx.OK)
                    {
                        foreach (var item in ps)
                        {
                            try
                            {
                                item.Kill();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        //退出课堂
                        if (ClassApi.ClassOver(ref apiErrMsg))
                        {
                            OnClass = false;
                            timerChkClass.Dispose();
                            MessageHub.Execute("CloseAllWin");
                            MessageHub.Execute("CloseWhiteBoard");
                            BusinessContext.CurrentUser.CurrentClass = null;
                            BusinessContext.CurrentUser.CurrentGrade = null;
                            if (isLogOut)
                            {

                                //退出备课
                                if (LoginApi.Logout(GlobalData.User.Uuid, ref apiErrMsg))
                                {
                                    m_ListFunctionModel.Find(f => f.Tag == "Person").TitleContent = "未登录";
                                }
                            }
                        }
                        //离线跟踪
                        TrackService.SingleTon.TrackDataOnce<RecClikOffClass>(new RecClikOffClass(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                    }
                }
                else
                {
                    //退出课堂
                    if (ClassApi.ClassOver(ref apiErrMsg))
                    {
                        OnClass = false;
                        timerChkClass.Dispose();
                        MessageHub.Execute("CloseAllWin");
                        MessageHub.Execute("CloseWhiteBoard");
                        BusinessContext.CurrentUser.CurrentClass = null;
                        BusinessContext.CurrentUser.CurrentGrade = null;
                        if (isLogOut)
                        {
                            //退出备课
                            if (LoginApi.Logout(GlobalData.User.Uuid, ref apiErrMsg))
                            {
                                m_ListFunctionModel.Find(f => f.Tag == "Person").TitleContent = "未登录";
                            }
                        }
                    }
                    //离线跟踪
                    TrackService.SingleTon.TrackDataOnce<RecClikOffClass>(new RecClikOffClass(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                }
            }
            return true;
        }

        public List<FunctionModel> ListFunctionModel
		{
			get
			{
                return m_ListFunctionModel;
			}
		}

        public double ContentHeight
		{
			get
			{
                return m_ContentHeight;
			}
			set
			{
				m_ContentHeight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ContentHeight"));
			}
		}

        public double PositionLeft
        {
            get
            {
                return m_PositionLeft;
            }
            set
            {
                m_PositionLeft = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PositionLeft"));
            }
        }

        public double PositionTop
        {
            get
            {
                return (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - ContentHeight) / 2;
            }
            set
            {
                m_PositionTop = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PositionTop"));
            }
        }

        public bool IsOpenSubMenu
        {
            get
            {
                return m_IsOpenSubMenu;
            }
            set
            {
                m_IsOpenSubMenu = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsOpenSubMenu"));

            }
        }

        public int UnreadMsgCount;

        private bool OpenReloginWin()
        {
            return true;
        }

        public VerticalToolBarViewModel()
        {
            FunctionModel avatar = new FunctionModel()
            {
                TxtMargin = new Thickness(0, 115, 0, 0),
                ControlMargin = new Thickness(0, 0, 0, 20),
                Height = 145,
                TitleFontSize = 18,
                TitleContent = GlobalData.User.RealName.Length>5? GlobalData.User.RealName.Remove(5, GlobalData.User.RealName.Length-5)+"...":GlobalData.User.RealName,
                ImgHeight = 60,
                ImgWidth = 60,
                ImgStretch = Stretch.Uniform,
                Tag = "Person",
            };
            avatar.ExcuteCmd = new RelayCommand(() =>
            {
                MessageHub.Execute("TriggerPersonalCtr", "/personalInfo.html#/message/myMsg");
                return true;
            });
            MessageHub.Register("SetAvatarUrl", SetAvatarUrl);
            var url = GlobalData.User.AvatarUrl;
            avatar.NormalButtonImage = "/DesktopTool;component/ToolBarImage/Avatar.png";
            if (!string.IsNullOrEmpty(url))
            {
                avatar.NormalButtonImage = url;
            }
            avatar.CheckButtonImage = avatar.NormalButtonImage;
            avatar.DecImage= new BitmapImage(new Uri("pack://application:,,,/DesktopTool;component/Resources/TopBorder/Icon_Service.png", UriKind.RelativeOrAbsolute)); 
            m_ListFunctionModel.Add(avatar);

            m_ListFunctionModel.Add(new FunctionModel()
            {
                Height = 80,
                TitleContent = "上课",
                TitleFontSize=18,
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Class.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Class_Checked.png",
                ExcuteCmd = new HomeCommand(()=>
                {
                    if(OnClass)
                    {
                        return;
                    }
                    OnClass = true;
                    timerChkClass = new Timer(o => {
                        checkClassStatus();
                    }, null, 15000, 15000);
                    //开启心跳检测任务
                }),
                ImgHeight = 80,
                ImgWidth = 80,
                ControlMargin=new Thickness(0,2,0,2)
            });
            m_ListFunctionModel.Add(new FunctionModel()
            {
                Height = 80,
                TitleContent = "数字教材",
                TitleFontSize=18,
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Textbook.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Textbook_Checked.png",
                ExcuteCmd = new OpenDigiBookShelfCommand(0),
                ImgHeight = 80,
                ImgWidth = 80,
                ControlMargin = new Thickness(0, 2, 0, 2)
            });

            m_ListFunctionModel.Add(new FunctionModel()
            {
                Height = 80,
                TitleContent = "备课",
                TitleFontSize = 18,
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Prepare.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Prepare_Checked.png",
                ExcuteCmd = new ClassPrepareCommand(),
                ImgHeight = 80,
                ImgWidth = 80,
                ControlMargin = new Thickness(0, 2, 0, 2),
                IsShowBanner = GlobalData.CurrentUserSettings.Setting.ShowNewBanner
            });

            m_ListFunctionModel.Add(new FunctionModel()
            {
                Height = 80,
                TitleContent = "任务中心",
                TitleFontSize = 18,
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Task_Normal.png",//还没选中时的按钮的背景图片路径
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Task_Checked.png",//选中时的按钮的背景图片路径
                ExcuteCmd = new TaskCentreCommand(),
                ImgHeight = 80,
                ImgWidth = 80,
                ControlMargin = new Thickness(0, 2, 0, 2),
                IsShowBanner_Task = GlobalData.CurrentUserSettings.Setting.ShowNewBanner_Task
            });

            m_ListFunctionModel.Add(new FunctionModel()
            {
                Height = 80,
                TitleContent = "资源",
                TitleFontSize = 18,
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Resource.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Resource_Checked.png",
                ExcuteCmd = new ResourceCenterCommand(),
                ImgHeight = 80,
                ImgWidth = 80,
                ControlMargin = new Thickness(0, 2, 0, 2)
            });

            m_ListFunctionModel.Add(new FunctionModel()
            {
                Height = 80,
                TitleContent = "教研天地",
                TitleFontSize = 18,
                NormalButtonImage = "/SystemPlugin;component/Resources/ico_Educational_un.png",
                CheckButtonImage = "/SystemPlugin;component/Resources/ico_Educational_ch.png",
                ExcuteCmd = new EducationalResearchCommand(),
                ImgHeight = 80,
                ImgWidth = 80,
                ControlMargin = new Thickness(0, 2, 0, 2)
            });
           
            m_ListFunctionModel.Add(new FunctionModel()
            {
                Height = 80,
                TitleContent = "切换窗口",
                TitleFontSize = 18,
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Switch.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Switch_Checked.png",
                ExcuteCmd = new WindowSwitchCommand(ShowTbSubMenu),
                HasSubMenu = true,
                ImgHeight = 80,
                ImgWidth = 80,
                ControlMargin = new Thickness(0, 2, 0, 2)
            });
            
            m_ListFunctionModel.Add(new FunctionModel()
            {
                Height = 80,
                TitleContent = "更多",
                TitleFontSize = 18,
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/More.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/More_Checked.png",
                ExcuteCmd = new SystemCommand(ShowTbSubMenu),
                HasSubMenu = true,
                ImgHeight = 80,
                ImgWidth = 80,
                ControlMargin = new Thickness(0, 2, 0, 2)
            });

            MessageHub.Register("HideTbSubMenu", HideTbSubMenu);
            CommandRegister.RegisterCmd();

            timerChkClass = new Timer(new TimerCallback(o =>
            {
                checkClassStatus();
            }), null, 1000, -1);
            //延迟100毫秒开始检查消息未读状态，每10分钟检查一次
            timerChkMsg = new Timer(new TimerCallback(o =>
            {
                CheckOnlineMsgUnread(-1);
            }), null, 100, 600 * 1000);
        }

        private bool SetAvatarUrl(params object[] i)
        {
            if (i.Length > 0)
            {
                var model = m_ListFunctionModel.Find(c => c.Tag == "Person");
                if (model != null)
                {
                    model.CheckButtonImage = i[0].ToString();
                    model.NormalButtonImage = i[0].ToString();
                }
            }
            return true;
        }
        private bool HideTbSubMenu(params object[] i)
        {
            IsOpenSubMenu = false;
            return true;
        }

        private BitmapImage GetHttpImg(string url)
        {
            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new Uri(url, UriKind.RelativeOrAbsolute);
                bitmap.EndInit();
                return bitmap;
            }
            catch (Exception)
            {
                return new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "ToolBarImage/Avatar.png"));
            }

        }

        private void ShowTbSubMenu(bool bShow, FrameworkElement element=null)
        {
            IsOpenSubMenu = false;
            SubMenuElement = element;
            CommonHelper.DelayAcion(200, () => {
                IsOpenSubMenu = bShow;
            });
        }

        /// <summary>
        /// 检查上课状态，课程是否超时等
        /// </summary>
        private void checkClassStatus()
        {
            Console.WriteLine("检测上课状态...");
            if (!GlobalData.User.TokenExpired)
            {
                if (ClassApi.CheckTeacherClassStatus(out bool isintime, out string gradeName, out string className, out apiErrMsg))
                {
                    if (!isintime)
                    {
                        if (OnClass)
                        {
                            logger.Debug("触发被动下课...");
                            timerChkClass.Dispose();
                            DGBusinessContext.BusinessContext.CurrentUser.CurrentGrade = null;
                            DGBusinessContext.BusinessContext.CurrentUser.CurrentClass = null;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageHub.Execute("CloseAllWin");
                                MessageHub.Execute("CloseWhiteBoard");
                                MessageBoxWindow.DgShow(new OffClassNotice(), null, DialogMode.OnlyCloseButton, DialogSize.Auto, "", "");
                            }));
                        }
                    }
                    else
                    {
                        timerChkClass.Change(15000, 15000);//上课超时检查设为15秒
                        DGBusinessContext.BusinessContext.CurrentUser.CurrentGrade = gradeName;
                        DGBusinessContext.BusinessContext.CurrentUser.CurrentClass = className;
                    }
                    OnClass = isintime;
                }
            }
            
        }

        public void CheckOnlineMsgUnread(int msgUnreadCount = -1)
        {
            if (!GlobalData.User.TokenExpired)
            {
                if (msgUnreadCount == -1)
                {
                    OnlineMsgApi.QueryUnReadCount(out msgUnreadCount, ref apiErrMsg);
                    UnreadMsgCount = msgUnreadCount;
                }

                var model = m_ListFunctionModel.Find(c => c.Tag == "Person");
                if (model != null)
                {
                    model.Notified = msgUnreadCount > 0;
                }
            }
        }
    }
}

/*
 * Backs a horizontal toolbar: the constructor builds an ordered list of tool buttons, each
 * carrying its images, layout values and a command, and the class raises PropertyChanged for
 * position, width and submenu state so a bound view can update. The pen, eraser and toolbox
 * commands receive ShowTbSubMenu as a callback, which they use to open or close a submenu anchored
 * at a given element. The constructor also registers two message hub handlers that enable or
 * disable the "互动工具" entry held by the toolbox command. Optional entries are appended last,
 * depending on GlobalData at construction time, so the number and order of buttons are fixed once
 * the constructor returns.
 */
using DesktopTool.Commands;
using VirtualWhiteboard.Model.Command;
using Rostrum.Controls;
using Rostrum.Entity;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DesktopTool
{
    public class HorizonToolBarViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for ContentWidth and PositionLeft; write through the properties so
        /// bindings are notified.
        /// </summary>
        private double m_ContentWidth;
        private double m_PositionLeft;
        /// <summary>
        /// Writing this public field directly raises no PropertyChanged; only the IsOpenSubMenu
        /// setter notifies the view.
        /// </summary>
        public bool m_IsOpenSubMenu = false;
        /// <summary>
        /// 当前打开子菜单的的Element
        /// </summary>
        public System.Windows.FrameworkElement SubMenuElement;
        /// <summary>
        /// Filled only in the constructor. It is a plain List, so entries added later would not be
        /// announced to bindings by this class.
        /// </summary>
        private List<FunctionModel> m_ListFunctionModel = new List<FunctionModel>();
        /// <summary>
        /// Assigned inside the toolbox entry's initializer below; both hub handlers read it to
        /// reach the toolbox's own entry list.
        /// </summary>
        private ToolBoxCommand m_ToolBoxCmd;

        /// <summary>
        /// The property initializer runs before the constructor body, so entries that use
        /// ToolBarHeight get 81. The value is copied into each entry, so changing ToolBarHeight
        /// later does not resize existing buttons.
        /// </summary>
        public double ToolBarHeight { get; set; } = 81;
        public List<FunctionModel> ListFunctionModel
        {
            get { return m_ListFunctionModel; }
        }
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public double ContentWidth
        {
            get { return m_ContentWidth; }
            set
            {
                m_ContentWidth = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ContentWidth"));
            }
        }
        public double PositionLeft
        {
            get { return m_PositionLeft; }
            set
            {
                m_PositionLeft = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PositionLeft"));
            }
        }
        /// <summary>
        /// Bound as the submenu's open state. ShowTbSubMenu drives it so that each open request
        /// reaches the view as a false-then-true change.
        /// </summary>
        public bool IsOpenSubMenu
        {
            get { return m_IsOpenSubMenu; }
            set
            {
                m_IsOpenSubMenu = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsOpenSubMenu"));
            }
        }
        /// <summary>
        /// The handlers are registered before the list is built, but they depend on m_ToolBoxCmd,
        /// which is assigned only when the toolbox entry is created further down.
        /// </summary>
        public HorizonToolBarViewModel()
        {
            // The hub keys "UnEnableInteractiveTool" and "EnableInteractiveTool" must match the
            // strings other code passes to Execute.
            MyMessageHub.MessageHub.Register("UnEnableInteractiveTool", UnEnableInteractiveTool);
            MyMessageHub.MessageHub.Register("EnableInteractiveTool", EnableInteractiveTool);
            // The mouse entry sets its image size with the literal 81 rather than ToolBarHeight;
            // the two agree while ToolBarHeight keeps its default. Its command gets no submenu
            // callback, unlike the pen and eraser.
            m_ListFunctionModel.Add(new FunctionModel
            {
                TitleFontSize=19,
                Height = 81,
                Width = 81,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "鼠标",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Mouse_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Mouse_Press.png",
                ImgWidth = 81,
                ImgHeight = 81,
                ExcuteCmd = new WBMouseCommand(),
                HasSubMenu = true,
                Tag = "Mouse"
            });
            // Pen and eraser commands receive ShowTbSubMenu, so they can open their submenus from
            // this view model.
            m_ListFunctionModel.Add(new FunctionModel
            {
                TitleFontSize = 19,
                Height = 81,
                Width = 81,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "书写",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Pen_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Pen_Press.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = new PenCommand(ShowTbSubMenu),
                HasSubMenu = true,
                Tag = "Pen"
            });
            m_ListFunctionModel.Add(new FunctionModel
            {
                TitleFontSize = 19,
                Height = 81,
                Width = 81,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "橡皮擦",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Eraser_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Eraser_Press.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = new EraserCommand(ShowTbSubMenu),
                HasSubMenu = true,
                Tag = "Eraser"
            });
            // The undo entry sets neither HasSubMenu nor Tag, so those keep FunctionModel's
            // defaults.
            m_ListFunctionModel.Add(new FunctionModel
            {
                TitleFontSize = 19,
                Height = 81,
                Width = 81,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "撤销",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Revoke_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Revoke_Press.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = new RelayCommand(() => {
                    // Undo is sent first, then the blackboard list is hidden; the lambda always
                    // returns true.
                    MyMessageHub.MessageHub.Execute("Undo");
                    MyMessageHub.MessageHub.Execute("HideBlackboardList");
                    return true;
                })
            });
            // The 3 left margin here and the -5 on the next entry shift these two buttons
            // horizontally from the even 81-wide spacing.
            m_ListFunctionModel.Add(new FunctionModel
            {
                TitleFontSize = 19,
                Height = 81,
                Width = 81,
                ControlMargin = new System.Windows.Thickness(3, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "虚拟黑板",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Blackboard.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Blackboard_Checked.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = new OpenBlakBoardCommand(),
                Tag = "BlackBoard"
            });
            m_ListFunctionModel.Add(new FunctionModel
            {
                TitleFontSize = 19,
                Height = 81,
                Width = 81,
                ControlMargin = new System.Windows.Thickness(-5, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "聚焦",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Focus_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Focus_Press.png",
                ExcuteCmd = new FocusingCommand(),
                HasSubMenu = true,
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                Tag = "Focus"
            });
            // The assignment inside the initializer both sets this entry's command and keeps a
            // reference in m_ToolBoxCmd for the hub handlers.
            m_ListFunctionModel.Add(new FunctionModel
            {
                TitleFontSize = 19,
                Height = 81,
                Width = 81,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                TitleContent = "百宝箱",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Toolbox_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Toolbox_Checked.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                HasSubMenu = true,
                ExcuteCmd = m_ToolBoxCmd = new ToolBoxCommand(ShowTbSubMenu)
            });
            // Appended only when the flag is set, after the toolbox entry and before any AI entry.
            if (GlobalData.isLikeSeed)
            {
                m_ListFunctionModel.Add(new FunctionModel
                {
                    TitleFontSize = 19,
                    Height = 81,
                    Width = 81,
                    ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                    TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                    TitleContent = "爱种子",
                    NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/iseed_u.png",
                    CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/iseed_n.png",
                    ImgWidth = ToolBarHeight,
                    ImgHeight = ToolBarHeight,
                    ExcuteCmd = new LoveSeedCommand()
                });
            }

            // The AI entry appears only if the user's function list exists and contains the key
            // "ai_preparation_entry". If several entries share that key, the first one wins.
            if (GlobalData.User.functionListMap != null)
                if(GlobalData.User.functionListMap.FirstOrDefault(p => p.functionKey == "ai_preparation_entry") != null)
                {
                    // The lookup is repeated here to read functionUrl, which is stored in
                    // GlobalData before the button is added.
                    GlobalData.AIpreparationURL = GlobalData.User.functionListMap.FirstOrDefault(p => p.functionKey == "ai_preparation_entry").functionUrl;
                    // The text brush runs from #FFE793 at the top-left corner to #A3FFBB at the
                    // bottom-right, since (0,0) and (1,1) are relative to the element's bounds by
                    // default.
                    m_ListFunctionModel.Add(new FunctionModel
                    {
                        TitleFontSize = 19,
                        Height = 81,
                        Width = 81,
                        ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                        TxtMargin = new System.Windows.Thickness(0, 0, 0, 8),
                        TitleContent = "AI备课",
                        NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/icon_ai_d.png",
                        CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/icon_ai_s.png",
                        ImgWidth = ToolBarHeight,
                        ImgHeight = ToolBarHeight,
                        ExcuteCmd = new AIpreparationCommand(),
                        TextForeground = new System.Windows.Media.LinearGradientBrush(
                    (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFE793"),
                    (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#A3FFBB"),
                    new System.Windows.Point(0,0), new System.Windows.Point(1, 1))
                    });
                }
        }
        /// <summary>
        /// The flag is cleared first, the anchor is swapped while closed, and then the flag is set.
        /// SubMenuElement raises no notification of its own, so the view sees it through the flag.
        /// For example, with the pen submenu open, ShowTbSubMenu(true, eraserButton) sends false
        /// and then true, reopening the submenu at the eraser.
        /// </summary>
        private void ShowTbSubMenu(bool bShow, System.Windows.FrameworkElement element = null)
        {
            IsOpenSubMenu = false;
            SubMenuElement = element;
            IsOpenSubMenu = bShow;
        }

        /// <summary>
        /// Raises notifications for three names without changing any value, so bindings that exist
        /// at call time read them again.
        /// </summary>
        public void Init()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PositionTop"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PositionLeft"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ContentHeight"));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The signature matches the hub's handler shape; the arguments are ignored and the handler
        /// always returns true. The entry is found by its displayed title in the toolbox's list (百宝箱),
        /// so that title and this string must stay identical.
        /// </summary>
        private bool UnEnableInteractiveTool(params object[] i)
        {
            // If the toolbox list has no entry with this title, FirstOrDefault returns null and
            // the assignment throws NullReferenceException. This also requires CurContext to be
            // set on the toolbox command.
            m_ToolBoxCmd.CurContext.ListFunctionModel.FirstOrDefault(p => p.TitleContent == "互动工具").ItemEnabled = false;
            return true;
        }
        private bool EnableInteractiveTool(params object[] i)
        {
            // Mirror of UnEnableInteractiveTool: it finds the same entry by title and sets
            // ItemEnabled back to true.
            m_ToolBoxCmd.CurContext.ListFunctionModel.FirstOrDefault(p => p.TitleContent == "互动工具").ItemEnabled = true;
            return true;
        }
    }
}

/*
 * Supplies the data for a toolbox panel of five tool buttons: roll call, timer, interactive tools,
 * mind map and word study. The constructor builds one FunctionModel per tool. Each entry copies
 * the shared sizes from ToolBarHeight and ToolTitleSize and gets a command object of its own type.
 * ControlWith and ControlHeight are fixed sizes, 265 by 190, that do not depend on the button
 * sizes.
 */
using DesktopTool.Commands;
using Rostrum.Controls;
using System.Collections.Generic;
using System.ComponentModel;

namespace DesktopTool
{
    class ToolBoxViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        string apiErrMsg;

        /// <summary>
        /// 功能模块列表
        /// </summary>
        public List<FunctionModel> ListFunctionModel
        {
            // Filled once in the constructor; it is a plain List, so later additions do not notify
            // a bound view.
            get { return m_ListFunctionModel; }
        }

        /// <summary>
        /// 控件宽度
        /// </summary>
        public double ControlWith
        {
            get
            {
                return 265;
            }
        }

        /// <summary>
        /// 控件高度
        /// </summary>
        public double ControlHeight
        {
            get
            {
                return 190;
            }
        }

        /// <summary>
        /// 工具条高度
        /// </summary>
        public double ToolBarHeight
        {
            // Defaults to 80. Property initializers run before the constructor body, so each
            // entry's Height, Width, ImgWidth and ImgHeight become 80. The values are copied, so
            // changing this property afterwards does not resize existing entries.
            get;
            set;
        } = 80;

        /// <summary>
        /// 工具标题文本大小
        /// </summary>
        public int ToolTitleSize
        {
            // The default of 22 becomes the first three entries' TitleFontSize; the last two use
            // 22 - 2 = 20.
            get;
            set;
        } = 22;

        private List<FunctionModel> m_ListFunctionModel = new List<FunctionModel>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ToolBoxViewModel()
        {
            // Each entry pairs a normal and a checked image, given as WPF pack paths into the
            // DesktopTool assembly. Its button and image sizes all equal ToolBarHeight, so each
            // button is square.
            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = ToolTitleSize,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 10, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TitleContent = "课堂点名",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/RollCall_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/RollCall_Press.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = new DesktopTool.Commands.RollCallComand()
            });

            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = ToolTitleSize,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 10, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TitleContent = "计时器",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Clock.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Clock_Checked.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = new DesktopTool.Commands.ClockCommand()
            });

            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = ToolTitleSize,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 10, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TitleContent = "互动工具",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Tool_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Tool_Press.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = new DesktopTool.Commands.TeachToolCommand()
            });

            // From here on the title font is ToolTitleSize - 2 and the top margin is 0, instead of
            // 10 as in the first three entries.
            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = ToolTitleSize - 2,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TitleContent = "思维导图",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Mindmap_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Mindmap_Checked.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = new DesktopTool.Commands.MinadMapCommand()
            });

            m_ListFunctionModel.Add(new FunctionModel()
            {
                TitleFontSize = ToolTitleSize - 2,
                Height = ToolBarHeight,
                Width = ToolBarHeight,
                ControlMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TxtMargin = new System.Windows.Thickness(0, 0, 0, 0),
                TitleContent = "单词学习",
                NormalButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Words_Normal.png",
                CheckButtonImage = "/DesktopTool;component/ToolBarImageWithoutText/Words_Press.png",
                ImgWidth = ToolBarHeight,
                ImgHeight = ToolBarHeight,
                ExcuteCmd = new DesktopTool.Commands.WordsCommand()
            });
        }
    }
}

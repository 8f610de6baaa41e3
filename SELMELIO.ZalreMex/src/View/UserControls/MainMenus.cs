using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// This is used by the main tools that carry no sub-option: Capture, Bookmark and Spotlight.
    /// </summary>
    public delegate void TextBookMainMenusEventHandler();

    /// <summary>
    /// pencilType accepts any MainMenusTypes value, not only the pencil ones.
    /// </summary>
    public delegate void TextBookSubManusEventHandler(MainMenusTypes pencilType);

    /// <summary>
    /// Values are explicit and grouped in blocks of ten per tool: 20s spotlight and eraser, 30s
    /// pencil, 40s highlight, 50s pushpin, 60 capture, 70s bookmark and logo. A new option can take
    /// a free number in its tool's block without shifting the others.
    /// </summary>
    public enum MainMenusTypes
    {
        /// <summary>
        /// None is 0, so it is the default value.
        /// </summary>
        None = 0,
        Main = 10,
        /// <summary>
        /// 聚光灯
        /// </summary>
        Spotlight = 20,
        /// <summary>
        /// 橡皮擦子菜单
        /// </summary>
        EraserClear = 21,
        /// <summary>
        /// 橡皮擦按钮
        /// </summary>
        EraserWipe = 22,
        /// <summary>
        /// 铅笔菜单
        /// </summary>
        Pencil = 30,
        /// <summary>
        /// 铅笔颜色
        /// </summary>
        PencilYellow = 31,
        PencilBlue = 32,
        PencilRed = 33,
        PencilBlack = 34,
        /// <summary>
        /// 铅笔线条
        /// </summary>
        PencilLine = 35,
        PencilCurve = 36,
        /// <summary>
        /// 铅笔线粗
        /// </summary>
        PencilDotSmall = 37,
        PencilDotMid = 38,
        PencilDotBig = 39,
        /// <summary>
        /// 铅笔默认
        /// </summary>
        PencilDefault = 40,
        /// <summary>
        /// 高亮
        /// </summary>
        Highlight = 40,
        /// <summary>
        /// 高亮颜色
        /// </summary>
        HighlightYellow = 41,
        HighlightBlue = 42,
        HighlightRed = 43,
        HighlightGreen = 44,
        /// <summary>
        /// 高亮线条
        /// </summary>
        HighlightLine = 45,
        HighlightCurve = 46,
        /// <summary>
        /// 便签
        /// </summary>
        Pushpin = 50,
        /// <summary>
        /// 便签查看
        /// </summary>
        PushpinList = 51,
        /// <summary>
        /// 便签添加
        /// </summary>
        PushpinInput = 52,
        /// <summary>
        /// 截屏
        /// </summary>
        Capture = 60,
        /// <summary>
        /// 书签
        /// </summary>
        Bookmark = 70,
        /// <summary>
        /// Logo
        /// </summary>
        Logo = 71,

    }
    /// <summary>
    /// Has the same signature as RoutedEventHandler but is a distinct delegate type.
    /// </summary>
    public delegate void MenuItemMouseLeftButtonDown(object sender, RoutedEventArgs e);

}

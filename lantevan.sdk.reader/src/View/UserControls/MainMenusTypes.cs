/*
 * Enumeration of interaction menu entries, grouped by tool into numeric bands: 20s for spotlight
 * and eraser, 30s for pencil, 40s for highlighter, 50s for pushpin, 60 for capture, and 70s for
 * bookmark and logo.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using SELMELIO.SelvaRa.ViewModel;
using lantevan.sdk.reader.Common;
using System.Windows.Media.Animation;


namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 人机交互菜单类型
    /// </summary>
    public enum MainMenusTypes
    {
        /// <summary>
        /// None has the implicit value 0, which is the default of an unassigned field of this type;
        /// Main sits alone at 10.
        /// </summary>
        None,
        Main = 10,

        //聚焦
        Spotlight = 20,

        //橡皮
        EraserClear = 21,
        EraserWipe = 22,

        //笔
        Pencil = 30,//主图标显示
        /// <summary>
        /// Colours, stroke shapes and dot sizes share the pencil band, so a value's number alone
        /// does not tell which option group it belongs to.
        /// </summary>
        PencilYellow = 31,
        PencilBlue = 32,
        PencilRed = 33,
        //手写，直线,曲线 是互斥
        PencilBlack = 34,
        PencilLine = 35,
        PencilCurve = 36,
        PencilDotSmall = 37,//手写，直线，曲线互斥
        PencilDotMid = 38,
        PencilDotBig = 39,
        PencilDefault = 40,//默认时手写

        //荧光笔
        Highlight = 40,//主图从显示
        HighlightYellow = 41,
        HighlightBlue = 42,
        HighlightRed = 43,
        HighlightGreen = 44,
        HighlightLine = 45,
        HighlightCurve = 46,

        // 图钉
        Pushpin = 50,
        PushpinList = 51,
        PushpinInput = 52,

        //截屏
        Capture = 60,

        //打开目录；
        Bookmark = 70,

        //展示Logo;
        Logo = 71,

    }
}

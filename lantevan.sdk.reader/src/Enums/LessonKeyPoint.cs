/*
 * Lists lesson actions and counts as numbered members from 0 to 21 in declaration order. Each
 * member carries two attributes: a Chinese Category label naming the action, and a Description
 * holding a short code string. The codes are distinct, but they do not follow the member values.
 */
using System.ComponentModel;

namespace lantevan.sdk.reader.Enums
{
    public enum LessonKeyPoint
    {
        /// <summary>
        /// The first seven codes run jx210003 to jx210006 and then jx210010 to jx210012, so they
        /// have gaps.
        /// </summary>
        [Category("点击卡片"), Description("jx210003")]
        Clickonthecard = 0,

        [Category("点击内嵌资源添加"), Description("jx210004")]
        Clicktheembeddedresourcetoadd = 1,

        [Category("点击批量导入"), Description("jx210005")]
        Clickbatchimport = 2,

        /// <summary>
        /// The Category label says this count is kept per chapter and as a total.
        /// </summary>
        [Category("个人边栏资源数量（按章节、总量）"), Description("jx210006")]
        Numberofpersonalsidebarresources = 3,

        [Category("卡片数量"), Description("jx210010")]
        Numberofcards = 4,

        [Category("内嵌资源数量"), Description("jx210011")]
        Numberofembeddedresources = 5,

        [Category("上传的文件数量"), Description("jx210012")]
        Numberoffilesuploaded = 6,

        /// <summary>
        /// From this member on, the codes run without gaps from jx210021 to jx210035, against
        /// values 7 to 21.
        /// </summary>
        [Category("点击文本输入"), Description("jx210021")]
        Clicktextinput = 7,

        [Category("点击图片"), Description("jx210022")]
        Clickonthepicture = 8,

        [Category("点击图形"), Description("jx210023")]
        Clickonthegraph = 9,

        [Category("点击试题"), Description("jx210024")]
        Clickonthequestion = 10,

        [Category("点击数学公式"), Description("jx210025")]
        Clickmathematicalformula = 11,

        [Category("点击化学方程式"), Description("jx210026")]
        Clickchemicalequation = 12,

        [Category("点击表格"), Description("jx210027")]
        Clickontheform = 13,

        [Category("点击插入视频"), Description("jx210028")]
        ClickInsertvideo = 14,

        [Category("点击截图"), Description("jx210029")]
        Clickonthescreenshot = 15,

        [Category("点击预览"), Description("jx210030")]
        Clickpreview = 16,

        [Category("点击更换背景"), Description("jx210031")]
        Clickchangebackground = 17,

        [Category("点击动画"), Description("jx210032")]
        Clickanimation = 18,

        [Category("点击目录按钮"), Description("jx210033")]
        Clickthedirectorybutton = 19,

        [Category("点击搜索"), Description("jx210034")]
        Clicksearch = 20,

        [Category("点击资源"), Description("jx210035")]
        Clickresources = 21,

    }
}

/*
 * Holds the properties of one page annotation and lets callers copy them. Properties marked with
 * JsonProperty map to the listed keys through Newtonsoft.Json; the rest serialize under their own
 * property names. Clone builds a new instance by assigning properties one at a time, so
 * reference-typed values such as Topic, Menu and HandwritingBordData are shared with the source
 * rather than copied.
 */
using System.Collections.Generic;

namespace SELMELIO.Models
{
    /// <summary>
    /// 标注属性数据模型
    /// </summary>
    public class AnnotContentModel
    {
        private string id;

        private int restype;

        private string filePath;

        private string title;

        private string turnPageInfo;

        /// <summary>
        /// The jump target page is stored apart from PageNum and is not checked against it here.
        /// </summary>
        private int gotoPageIndex;

        private string displayInfo;

        /// <summary>
        /// Has no JsonProperty, so Newtonsoft.Json reads and writes it under the key PageNum.
        /// </summary>
        private int pageNum;

        private string yhlx;

        private string annotName;

        private TopicContentModel topic;

        private int openMode;

        private int showType;

        /// <summary>
        /// Each AnnotResMenuItem can itself point to an AnnotContentModel, so these two types can
        /// form a linked graph.
        /// </summary>
        private List<AnnotResMenuItem> menu;

        private InputTopicHandwritingModel handwritingBordData;

        private int detailType;

        private int linkPageNum;
        /// <summary>
        /// 标注所对应大题的唯一标识
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get => id; set => id = value; }

        /// <summary>
        /// 标注类型
        /// </summary>
        [Newtonsoft.Json.JsonProperty("restype")]
        public int ResType { get => restype; set => restype = value; }

        /// <summary>
        /// 标注所在的源文件路径
        /// </summary>
        [Newtonsoft.Json.JsonProperty("filepath")]
        public string FilePath { get => filePath; set => filePath = value; }

        /// <summary>
        /// 标注大题名称
        /// </summary>
        [Newtonsoft.Json.JsonProperty("title")]
        public string Title { get => title; set => title = value; }

        /// <summary>
        /// 标注跳转页面的信息（该属性用于记录当前标注创建时的页面布局）
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ex_turnpage")]
        public string TurnPageInfo { get => turnPageInfo; set => turnPageInfo = value; }

        /// <summary>
        /// 标注跳转页码
        /// </summary>
        [Newtonsoft.Json.JsonProperty("gotopageindex")]
        public int GotoPageIndex { get => gotoPageIndex; set => gotoPageIndex = value; }

        /// <summary>
        /// 标注显示信息
        /// </summary>
        [Newtonsoft.Json.JsonProperty("display_info")]
        public string DisplayInfo { get => displayInfo; set => displayInfo = value; }

        /// <summary>
        /// 文件页数
        /// </summary>
        public int PageNum { get => pageNum; set => pageNum = value; }

        /// <summary>
        /// 标注为题的文件类型   
        /// </summary>
        public string Yhlx { get => yhlx; set => yhlx = value; }

        public string AnnotName { get => annotName; set => annotName = value; }

        public TopicContentModel Topic { get => topic; set => topic = value; }
        /// <summary>
        /// 标注工具栏打开模式；0：标注贴边；1：标注带边
        /// </summary>
        public int OpenMode { get => openMode; set => openMode = value; }
        /// <summary>
        /// 标注展示方式；0：原题 ； 1：右箭头； 2：三角形； 3：右键菜单
        /// </summary>
        public int ShowType { get => showType; set => showType = value; } 

        /// <summary>
        /// Clone hands this same list to the copy, so adding or removing items through either
        /// object changes both.
        /// </summary>
        public List<AnnotResMenuItem> Menu { get => menu; set => menu = value; }
        /// <summary>
        /// 自动化真题手写板数据
        /// </summary>
        public InputTopicHandwritingModel HandwritingBordData { get => handwritingBordData; set => handwritingBordData = value; }

        public int DetailType { get => detailType; set => detailType = value; }

        public int LinkPageNum { get => linkPageNum; set => linkPageNum = value; }

        /// <summary>The resource a question tip refers to (the tip's window stands for it).</summary>
        public string RefId { get; set; }

        /// <summary>The marker's size on the page (page units), when its content gives one.</summary>
        public float Width { get; set; }

        /// <summary>
        /// Pairs with Width; both stay 0 unless a caller sets them.
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        ///克隆一个相同的对象
        /// </summary>
        /// <returns></returns>
        public AnnotContentModel Clone()
        {
            // RefId, Width and Height are not assigned, so the copy always has a null RefId and a
            // Width and Height of 0, whatever the source holds. For example, a source with Width
            // 120 gives a copy with Width 0.
            var result = new AnnotContentModel()
            {
                Id = this.Id,
                Menu = this.Menu,
                ShowType = this.ShowType,
                OpenMode = this.OpenMode,
                Topic = this.Topic,
                AnnotName = this.AnnotName,
                Yhlx = this.Yhlx,
                ResType = this.ResType,
                FilePath = this.FilePath,
                Title = this.Title,
                TurnPageInfo = this.TurnPageInfo,
                GotoPageIndex = this.GotoPageIndex,
                DisplayInfo = this.DisplayInfo,
                PageNum = this.PageNum,
                HandwritingBordData = this.HandwritingBordData,
                DetailType = this.DetailType,
                LinkPageNum = this.LinkPageNum
            };
            // The result is a new outer object, but its reference-typed members are the same
            // instances the source holds.
            return result;
        }
    }
}

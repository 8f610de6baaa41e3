/*
 * Describes one element with an id, value, integer type code, selection and display flags, toolbar
 * visibility and status, a content string, and an external plugin's path and executable name;
 * MetaList keeps these in an ObservableCollection. Every property has a private backing field and
 * a setter that hands that field by reference to the inherited SetProperty. No property is
 * computed from another, so they can be set in any order.
 */
using System;
using System.Windows;

namespace SELMELIO.Models
{
    /// <summary>
    /// 元模型基类
    /// </summary>
    public class MetaModel : BaseModel
    {
        #region 属性
        /// <summary>
        /// 元件id
        /// </summary>
        private String mId;
        public String Id
        {
            get { return mId; }
            set { SetProperty(ref mId,value); }
        }

        /// <summary>
        /// 值
        /// </summary>
        private String mValue;
        public String Value
        {
            get { return mValue; }
            set { SetProperty(ref mValue,value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        private int mType;
        public int Type
        {
            get { return mType; }
            set { SetProperty(ref mType,value); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool mSelected;
        public bool Selected
        {
            get { return mSelected; }
            set { SetProperty(ref mSelected, value); }
        }

        /// <summary>
        /// 是否展示
        /// </summary>
        private bool mIsShow;
        public bool IsShow
        {
            get { return mIsShow; }
            set { SetProperty(ref mIsShow, value); }
        }

        /// <summary>
        /// 工具条显示
        /// </summary>
        private Visibility mToolVisibility;
        /// <summary>
        /// Uses the WPF Visibility enum from System.Windows, so it can bind straight to a toolbar's
        /// Visibility; its default is Visible, the enum's zero value.
        /// </summary>
        public Visibility ToolVisibility
        {
            get { return mToolVisibility; }
            set { SetProperty(ref mToolVisibility, value); }
        }

        /// <summary>
        /// 工具条状态
        /// </summary>
        private int toolStatus;
        /// <summary>
        /// Kept apart from ToolVisibility; the two are set independently and nothing here keeps
        /// them in step.
        /// </summary>
        public int ToolStatus
        {
            get { return toolStatus; }
            set { SetProperty(ref toolStatus, value); }
        }
       /// <summary>
        /// 语文内容模型对象转换为字符串用于替换
       /// </summary>
        private string lantevanFontContent;
        public string LantevanFontContent
        {
            get { return lantevanFontContent; }
            set { SetProperty(ref lantevanFontContent, value); }
        }
        /// <summary>
        /// 外部插件资源包路径
        /// </summary>
        private String Path;
        /// <summary>
        /// The casing is reversed from the rest of the class: the field is Path and the public
        /// property is lowercase path, so callers and bindings must use path.
        /// </summary>
        public String path
        {
            get { return Path; }
            set { SetProperty(ref Path, value); }
        }
        /// <summary>
        /// 外部插件资源名称
        /// </summary>
        private String ExeName;
        /// <summary>
        /// The same reversed casing applies here: bind to exeName, not the private ExeName field.
        /// </summary>
        public String exeName
        {
            get { return ExeName; }
            set { SetProperty(ref ExeName, value); }
        }
        #endregion

    }
}

/*
 * Runs a dialog for creating a user resource. The user picks a local file, the code classifies it
 * and ties it to a textbook chapter, then copies or converts the file, checks the server for
 * duplicates, uploads it and reports the record. InitData loads the lookup lists, the agreement
 * state, books and chapters, shaped by an optional CreateNewResParamter that can preset the book,
 * chapter, file, allowed formats and default types. SelectResFile checks the chosen file and fills
 * in the title and type selections, and CheckResInfo checks the required fields before SaveRes
 * runs the save. The 智慧平台 selection setters write through to their plain counterparts, and the
 * book and chapter setters write directly into UserResModel, which SetResInfo completes and sends.
 */
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Common;
namespace lantevan.sdk.reader.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Threading.Tasks;
    using SELMELIO.Data;
    using SELMELIO.DataAnalytics.Bootstrap;
    using SELMELIO.DataAnalytics.Tracker;
    using SELMELIO.Logs;
    using SELMELIO.Models;
    using SELMELIO.CalveNix;
    using SELMELIO.SelvaRa.Common;
    using SELMELIO.SelvaRa.Model;
    using SELMELIO.SelvaRa.Paramter;
    using SELMELIO.LantevanUtility;
    using SELMELIO.Threading;
    using SELMELIO.Utilities;
    using Newtonsoft.Json;
    using lantevan.sdk.reader.Common;
    using lantevan.sdk.utility.Common;
    using lantevan.sdk.utility.OfficeFile;

    /// <summary>
    /// 新建资源模型类
    /// </summary>
    public class CreateNewResViewModel : BaseModel
    {
        /// <summary>
        /// Used as the prefix of the tracker event's FromPos. SetResInfo appends its own method
        /// name to it.
        /// </summary>
        private static readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath("lantevan", "sdk", "reader", "ViewModel", "CreateNewResViewModel");

        /// <summary>
        /// 章节数据
        /// </summary>
        private ChaptersDataAccess chapterDA = new ChaptersDataAccess();

        /// <summary>
        /// 教材信息数据访问
        /// </summary>
        private TextBookInfoDataAccess mBookInfoDA = new TextBookInfoDataAccess();

        /// <summary>
        /// 用户资源数据访问
        /// </summary>
        private UserResourceDataAccess userResDA = new UserResourceDataAccess();

        /// <summary>
        /// 上传帮助类
        /// </summary>
        private UpLoadHelper mUpload = new UpLoadHelper();

        /// <summary>
        /// json帮助类
        /// </summary>
        private JsonHelper mJsonOper = new JsonHelper();

        /// <summary>
        /// 所有文件类型
        /// </summary>
        public List<string> mlstResType = new List<string>() { ".pptx", ".ppt", ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".txt", ".wps", ".enbx", ".nbex", ".dps", ".pps", ".ppsx", ".flv", ".wmv", ".mp4", ".wav", ".mp3", ".wma", ".jpeg", ".gif", ".bmp", ".png", ".jpg", ".kl", ".xmid", ".ggb", ".gsp", ".xbdx" };

        /// <summary>
        /// 音频类型
        /// </summary>
        public List<string> mLstAudioType = new List<string>() { ".wav", ".mp3", ".wma" };

        /// <summary>
        /// 视频类型
        /// </summary>
        public List<string> mLstVideoType = new List<string>() { ".flv", ".wmv", ".mp4" };

        /// <summary>
        /// 图片类型
        /// </summary>
        public List<string> mLstPictureType = new List<string>() { ".jpeg", ".gif", ".bmp", ".png", ".jpg" };

        /// <summary>
        /// 动画类型
        /// </summary>
        public List<string> mLstAnimationType = new List<string>() { ".ggb", ".gsp" };

        /// <summary>
        /// 所有文本类型
        /// </summary>
        public List<string> mLstAllTextType = new List<string>() { ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".txt", ".wps", ".ppt", ".pptx", ".enbx", ".nbex", ".dps", ".pps", ".ppsx", ".kl", ".xmid", ".xbdx" };

        /// <summary>
        /// 课件类型
        /// </summary>
        public List<string> mLstKjTextType = new List<string>() { ".ppt", ".pptx", ".enbx", ".nbex", ".dps", ".pps", ".ppsx", ".kl", ".xbdx" };

        #region 变量
        /// <summary>
        /// 文件名
        /// </summary>
        private string mFileName = string.Empty;

        /// <summary>
        /// 是否显示文件名
        /// </summary>
        private bool mShowFileName;

        /// <summary>
        /// 文件信息
        /// </summary>
        private string mSelectFileInfo = "文件不超过300M";

        /// <summary>
        /// 文件信息提示
        /// </summary>
        private string mSelectFileWarning = string.Empty;

        /// <summary>
        /// 选中的文件绝对路径
        /// </summary>
        private string mSelectFilePath;

        /// <summary>
        /// 用户资源模型
        /// </summary>
        private UserResourceModel mUserResModel = new UserResourceModel();

        /// <summary>
        /// 资源标题
        /// </summary>
        private string mResTitle = string.Empty;

        /// <summary>
        /// 资源标题提示
        /// </summary>
        private string mResTitleWarning = string.Empty;

        /// <summary>
        /// 不分享资源
        /// </summary>
        private bool mNotShareRes = true;

        /// <summary>
        /// 是否分享同校
        /// </summary>
        private bool mShareSameSchoolRes;

        /// <summary>
        /// 是否分享本群组
        /// </summary>
        private bool mShareGroupRes;

        /// <summary>
        /// 是否使用皮人裁切字体
        /// </summary>
        private bool mIsUsePinyinFont;

        /// <summary>
        /// 选中的资源类型
        /// </summary>
        private MetaModel mSelectZylx;

        /// <summary>
        /// 选中的资源类型(智慧平台)
        /// </summary>
        private MetaModel mSelectZylxZhpt;

        /// <summary>
        /// 选中的文件格式
        /// </summary>
        private MetaModel mSelectZyFormat;

        /// <summary>
        /// 选中的文件格式(智慧平台)
        /// </summary>
        private MetaModel mSelectZyFormatZhpt;

        /// <summary>
        /// 同意选项
        /// </summary>
        private bool mAgreeChecked;

        /// <summary>
        /// 章节信息提示
        /// </summary>
        private string mChapterWarning = string.Empty;

        /// <summary>
        /// 资源类型提示
        /// </summary>
        private string mResLxWarning = string.Empty;

        /// <summary>
        /// 同意选项提示
        /// </summary>
        private string mAgreeWarning = string.Empty;

        /// <summary>
        /// 选中的教材
        /// </summary>
        private TextBookIdNameModel mSelectBook;

        /// <summary>
        /// 选中的章节
        /// </summary>
        private ChaptersModel mSelectChapter;

        /// <summary>
        /// 文件格式字符串
        /// </summary>
        private string mFileFormatText = string.Empty;

        /// <summary>
        /// 是否显示资源类型
        /// </summary>
        private bool mShowResLX;

        /// <summary>
        /// 是否显示选择教材
        /// </summary>
        private bool mShowSetBook;
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether 是否显示文件名
        /// </summary>
        public bool ShowFileName
        {
            get
            {
                return this.mShowFileName;
            }

            set
            {
                this.mShowFileName = value;
                this.OnPropertyChanged(() => this.ShowFileName);
            }
        }

        /// <summary>
        /// Gets or sets 文件名
        /// </summary>
        public string FileName
        {
            get
            {
                return this.mFileName;
            }

            set
            {
                this.mFileName = value;
                // The warning is cleared only when a non-empty name arrives. Setting the name to
                // null or empty leaves any existing file warning visible.
                if (!string.IsNullOrEmpty(this.mFileName))
                {
                    this.SelectFileWarning = string.Empty;
                }

                this.OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Gets or sets 选择文件的文件信息
        /// </summary>
        public string SelectFileInfo
        {
            get
            {
                return this.mSelectFileInfo;
            }

            set
            {
                this.mSelectFileInfo = value;
                this.OnPropertyChanged(() => this.SelectFileInfo);
            }
        }

        /// <summary>
        /// Gets or sets 选择文件警告
        /// </summary>
        public string SelectFileWarning
        {
            get
            {
                return this.mSelectFileWarning;
            }

            set
            {
                this.mSelectFileWarning = value;
                this.OnPropertyChanged(() => this.SelectFileWarning);
            }
        }

        /// <summary>
        /// Gets or sets 资源对象
        /// </summary>
        public UserResourceModel UserResModel
        {
            get
            {
                return this.mUserResModel;
            }

            set
            {
                this.mUserResModel = value;
                this.OnPropertyChanged(() => this.UserResModel);
            }
        }

        /// <summary>
        /// Gets or sets 选中的文件路径
        /// </summary>
        public string SelectFilePath
        {
            get
            {
                return mSelectFilePath;
            }

            set
            {
                mSelectFilePath = value;
                this.OnPropertyChanged(() => this.SelectFilePath);
            }
        }

        /// <summary>
        /// Gets or sets 文标题，默认为选择的文件名
        /// </summary>
        public string ResTitle
        {
            get
            {
                return mResTitle;
            }

            set
            {
                mResTitle = value;
                // Any edit to the title clears its warning, including an edit to an empty value.
                // The empty case is caught again by CheckResInfo.
                this.ResTitleWarning = string.Empty;
                this.OnPropertyChanged(() => this.ResTitle);
            }
        }

        /// <summary>
        /// Gets or sets 资源标题提示
        /// </summary>
        public string ResTitleWarning
        {
            get
            {
                return mResTitleWarning;
            }

            set
            {
                mResTitleWarning = value;
                this.OnPropertyChanged(() => this.ResTitleWarning);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether  是否显示资源类型
        /// </summary>
        public bool ShowResLX
        {
            get
            {
                return this.mShowResLX;
            }

            set
            {
                this.mShowResLX = value;
                this.OnPropertyChanged("ShowResLX");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 不分享资源
        /// </summary>
        public bool NotShareRes
        {
            get
            {
                return mNotShareRes;
            }

            set
            {
                mNotShareRes = value;
                this.OnPropertyChanged(() => this.NotShareRes);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 分享同校资源
        /// </summary>
        public bool ShareSameSchoolRes
        {
            get
            {
                return mShareSameSchoolRes;
            }

            set
            {
                mShareSameSchoolRes = value;
                this.OnPropertyChanged(() => this.ShareSameSchoolRes);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether分享本群组资源
        /// </summary>
        public bool ShareGroupRes
        {
            get
            {
                return mShareGroupRes;
            }

            set
            {
                mShareGroupRes = value;
                this.OnPropertyChanged(() => this.ShareGroupRes);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 是否皮人裁切过的字体
        /// </summary>
        public bool IsUsePinyinFont
        {
            get
            {
                return this.mIsUsePinyinFont;
            }

            set
            {
                this.mIsUsePinyinFont = value;
                this.OnPropertyChanged(() => this.IsUsePinyinFont);
            }
        }

        /// <summary>
        /// Gets or sets 资源类型选中值
        /// </summary>
        public MetaModel SelectZylx
        {
            get
            {
                return mSelectZylx;
            }

            set
            {
                mSelectZylx = value;
                this.OnPropertyChanged(() => this.SelectZylx);
            }
        }

        /// <summary>
        /// Gets or sets 资源类型选中值(智慧平台)
        /// </summary>
        public MetaModel SelectZylxZhpt
        {
            get
            {
                return mSelectZylxZhpt;
            }

            set
            {
                mSelectZylxZhpt = value;
                // The 智慧平台 type id is mapped to an id in ZylxLst, and the matching entry becomes
                // SelectZylx. For example, "03" maps to "06", "01" and "04" both map to "02", and
                // an unlisted id such as "05" maps to "99". If ZylxLst has no entry with the
                // mapped id, SelectZylx becomes null.
                if (value != null)
                {
                    string id = string.Empty;
                    switch (value.Id)
                    {
                        case "01":
                            id = "02";
                            break;
                        case "02":
                            id = "08";
                            break;
                        case "03":
                            id = "06";
                            break;
                        case "04":
                            id = "02";
                            break;
                        default:
                            id = "99";
                            break;
                    }

                    // ZylxLst must already be loaded when this runs. GetConstansData fills it
                    // before it sets any default here.
                    this.SelectZylx = this.ZylxLst.Where(a => a.Id == id).FirstOrDefault();
                }
                else
                {
                    this.SelectZylx = null;
                }

                // Any new choice, including null, clears the type warning that CheckResInfo
                // raised.
                ResLxWarning = string.Empty;
                this.OnPropertyChanged(() => this.SelectZylxZhpt);
            }
        }

        /// <summary>
        /// Gets or sets 文件格式选中的值
        /// </summary>
        public MetaModel SelectZyFormat
        {
            get
            {
                return mSelectZyFormat;
            }

            set
            {
                mSelectZyFormat = value;
                this.OnPropertyChanged(() => this.SelectZyFormat);
            }
        }

        /// <summary>
        /// Gets or sets 文件格式选中的值(智慧平台)
        /// </summary>
        public MetaModel SelectZyFormatZhpt
        {
            get
            {
                return mSelectZyFormatZhpt;
            }

            set
            {
                mSelectZyFormatZhpt = value;
                // The plain format is looked up by the same id in ZyFormatLst, with no mapping.
                // For example, a 智慧平台 format "100" finds nothing in the fallback ZyFormatLst, so
                // SelectZyFormat becomes null.
                if (value != null)
                {
                    this.SelectZyFormat = this.ZyFormatLst.Where(a => a.Id == value.Id).FirstOrDefault();
                }
                else
                {
                    this.SelectZyFormat = null;
                }

                this.OnPropertyChanged(() => this.SelectZyFormatZhpt);
            }
        }

        /// <summary>
        /// Gets or sets 资源类型警告
        /// </summary>
        public string ResLxWarning
        {
            get
            {
                return mResLxWarning;
            }

            set
            {
                mResLxWarning = value;
                this.OnPropertyChanged(() => this.ResLxWarning);
            }
        }

        /// <summary>
        /// Gets or sets 资源类型列表
        /// </summary>
        public ObservableCollection<MetaModel> ZylxLst { get; set; } = new ObservableCollection<MetaModel>();

        /// <summary>
        /// 资源类型列表(智慧平台)
        /// </summary>
        private ObservableCollection<MetaModel> mZylxZhptLst = new ObservableCollection<MetaModel>();

        /// <summary>
        /// Gets or sets 资源类型列表(智慧平台)
        /// </summary>
        public ObservableCollection<MetaModel> ZylxZhptLst
        {
            get
            {
                return this.mZylxZhptLst;
            }

            set
            {
                this.mZylxZhptLst = value;
                this.OnPropertyChanged("ZylxZhptLst");
            }
        }

        /// <summary>
        /// Gets or sets 文件格式列表
        /// </summary>
        public ObservableCollection<MetaModel> ZyFormatLst { get; set; } = new ObservableCollection<MetaModel>();

        /// <summary>
        /// Gets or sets 文件格式列表(智慧平台)
        /// </summary>
        public ObservableCollection<MetaModel> ZyFormatZhptLst { get; set; } = new ObservableCollection<MetaModel>();

        /// <summary>
        /// Gets or sets a value indicating whether 是否已经阅读并确认资源上报条款
        /// </summary>
        public bool AgreeChecked
        {
            get
            {
                return mAgreeChecked;
            }

            set
            {
                mAgreeChecked = value;
                // Only checking the box clears the warning. Unchecking it leaves the current
                // warning as it is.
                if (value)
                {
                    this.AgreeWarning = string.Empty;
                }

                this.OnPropertyChanged("AgreeChecked");
            }
        }

        /// <summary>
        /// Gets or sets 资源类型提醒
        /// </summary>
        public string AgreeWarning
        {
            get
            {
                return mAgreeWarning;
            }

            set
            {
                mAgreeWarning = value;
                this.OnPropertyChanged(() => this.AgreeWarning);
            }
        }

        /// <summary>
        /// Gets or sets 当前选中教材
        /// </summary>
        public TextBookIdNameModel SelectBook
        {
            get
            {
                return mSelectBook;
            }

            set
            {
                mSelectBook = value;
                // Choosing a book immediately rewrites the book fields of UserResModel and
                // recomputes the pinyin font flag. A null book clears them. This setter does not
                // reload ChapterList; GetChapterData reads SelectBook to do that.
                this.IsUsePinyinFont = UtilityHelper.IsUsePinyinFont(value?.Id);
                this.UserResModel.Tbid = value?.Id;
                this.UserResModel.TbName = value?.Name;
                // The chapter warning in CheckResInfo also covers the book fields, so it is
                // cleared here as well.
                this.ChapterWarning = string.Empty;
                OnPropertyChanged(() => this.SelectBook);
            }
        }

        /// <summary>
        /// Gets or sets 教材信息列表
        /// </summary>
        public ObservableCollection<TextBookIdNameModel> BookLst { get; set; } = new ObservableCollection<TextBookIdNameModel>();

        /// <summary>
        /// Gets or sets 章节列表
        /// </summary>
        public ChaptersModelList ChapterList { get; set; } = new ChaptersModelList();

        /// <summary>
        /// Gets or sets 当前选中章节
        /// </summary>
        public ChaptersModel SelectChapter
        {
            get
            {
                return mSelectChapter;
            }

            set
            {
                mSelectChapter = value;

                // The new chapter is flagged as selected. The previously chosen chapter is not
                // touched here.
                if (value != null)
                {
                    mSelectChapter.IsSelected = true;
                }

                // The chapter fields of UserResModel follow the selection. Setting the chapter to
                // null, as GetChapterData does first, blanks OriTreeCode and OriTreeName.
                this.UserResModel.OriTreeCode = value?.ID;
                this.UserResModel.OriTreeName = value?.Name;
                this.ChapterWarning = string.Empty;
                this.OnPropertyChanged(() => this.SelectChapter);
            }
        }

        /// <summary>
        /// Gets or sets  章节警告
        /// </summary>
        public string ChapterWarning
        {
            get
            {
                return mChapterWarning;
            }

            set
            {
                mChapterWarning = value;
                this.OnPropertyChanged("ChapterWarning");
            }
        }

        /// <summary>
        /// Gets or sets 用户资源更新需要的数据
        /// </summary>
        public CreateNewResParamter NewResParamter { get; set; }

        /// <summary>
        /// Gets or sets 上报数据回调
        /// </summary> 
        public Action<string, string, string, string> UploadDataCallback { get; set; }

        /// <summary>
        /// Gets or sets 获取群组数据回调
        /// </summary>
        public Func<bool> GetGroupDataCallBack { get; set; }
 
        /// <summary>
        /// Gets or sets 支持的文件格式
        /// </summary>
        public string FileFormatText
        {
            get
            {
                return this.mFileFormatText;
            }

            set
            {
                this.mFileFormatText = value;
                this.OnPropertyChanged("FileFormatText");
            }
        }
 
        /// <summary>
        /// Gets or sets a value indicating whether 是否显示选择教材
        /// </summary>
        public bool ShowSetBook
        {
            get
            {
                return this.mShowSetBook;
            }

            set
            {
                this.mShowSetBook = value;
                this.OnPropertyChanged("ShowSetBook");
            }
        }

        /// <summary>
        /// Gets or sets 上传消息
        /// </summary>
        public DoWorkEventArgs DoWorkAgrs { get; set; }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public CreateNewResViewModel(CreateNewResParamter _bookInfo)
        {
            // A null parameter selects the standalone path in InitData and GetBookLst. A non-null
            // parameter supplies the preset book, chapter, file, title, allowed formats and
            // default types.
            this.NewResParamter = _bookInfo;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public async Task<bool> InitData()
        {
            // Runs first so that the type and format lists exist before any default selection or
            // file classification looks them up.
            this.GetConstansData();

            //是否已经填写过资源上报条款
            this.AgreeChecked = this.CheckUserIsCreated(CommonParamter.Instance.LoginUserId);
            // The standalone path always loads books and chapters and always uses the built-in
            // list of allowed extensions.
            if (this.NewResParamter == null)
            {
                // The group callback runs only when sharing is enabled. A false result stops
                // initialization before books are loaded, and the method returns false.
                if (LanvoToReaderContext.Instance.ShowShare && this.GetGroupDataCallBack != null)
                {
                    if (!this.GetGroupDataCallBack())
                    {
                        LogHelper.Instance.Error("新建资源获取群组数据失败。");
                        return false;
                    }
                }

                // GetChapterData reads the SelectBook chosen by GetBookLst, so GetBookLst must
                // finish first.
                await this.GetBookLst();
                this.GetChapterData();
            }
            else
            {
                // An empty or null LstResFormat keeps the built-in list and the default
                // "文件不超过300M" hint.
                if (this.NewResParamter.LstResFormat != null && this.NewResParamter.LstResFormat.Count > 0)
                {
                    // The allowed list is replaced by the parameter's list object itself. The
                    // category lists used by SelectResFile stay unchanged, so an extension that
                    // appears only here passes the extension check but gets no automatic type or
                    // format.
                    this.mlstResType = this.NewResParamter.LstResFormat;
                    List<string> tempLst = new List<string>();
                    foreach (var item in this.mlstResType)
                    {
                        tempLst.Add(item.TrimStart('.'));
                    }
                    // For example, [".pdf", ".mp4"] gives "仅支持上传pdf/mp4格式文件，不超过300M".
                    this.SelectFileInfo = "仅支持上传" + string.Join("/", tempLst) + "格式文件，不超过300M";
                }

                // Here sharing also needs the parameter's IsShowShare flag before the group
                // callback runs.
                if (LanvoToReaderContext.Instance.ShowShare && this.NewResParamter.IsShowShare && this.GetGroupDataCallBack != null)
                {
                    if (!this.GetGroupDataCallBack())
                    {
                        LogHelper.Instance.Error("新建资源获取群组数据失败。");
                        return false;
                    }
                }

                //写作傲件里新建资源不需要选择图书和章节
                if (this.NewResParamter.ShowChapter)
                {
                    // Books and chapters are loaded only when ShowChapter is set. Otherwise the
                    // parameter's book and chapter values below are the only ones the resource
                    // gets.
                    await this.GetBookLst();
                    this.GetChapterData();
                }

                // These assignments run after GetBookLst and GetChapterData. Their setters rewrite
                // Tbid and TbName and blank OriTreeCode and OriTreeName, so writing the parameter
                // values afterwards keeps them.
                this.UserResModel.Tbid = this.NewResParamter.BookID;
                this.UserResModel.TbName = this.NewResParamter.BookName;
                this.UserResModel.OriTreeCode = this.NewResParamter.ChapterID;
                this.UserResModel.OriTreeName = this.NewResParamter.ChapterName;
                // A preset file sets only the path. FileName and ShowFileName stay unset, while
                // CheckResInfo tests this path directly.
                this.SelectFilePath = this.NewResParamter.SelectFilePath;
                this.UserResModel.Title = this.NewResParamter.Title;
                // The flag is recomputed from the parameter's book id, because SelectBook may not
                // have been set on this path.
                this.IsUsePinyinFont = UtilityHelper.IsUsePinyinFont(this.UserResModel.Tbid);
            }

            //文件类型字符串设置
            var tempFileFormatLst = new List<string>();
            // Runs after any replacement of mlstResType, so the text reflects whichever list is in
            // effect.
            foreach (var item in this.mlstResType)
            {
                tempFileFormatLst.Add(item.TrimStart('.'));
            }

            // For example, [".pptx", ".pdf"] becomes "pptx/pdf".
            this.FileFormatText = string.Join("/", tempFileFormatLst);

            return true;
        }

        /// <summary>
        /// 获取常量数据
        /// </summary>
        private void GetConstansData()
        {
            // The code 1020 and the name select a lookup list. Its result is used unless it is
            // null or empty.
            this.ZylxLst = CommonHandle.GetConstDataReal(1020, "资源内容类型");

            //资源内容类型失败或者没获取到，设置索引基础数据
            if (this.ZylxLst == null || this.ZylxLst.Count == 0)
            {
                // The built-in fallback holds the ids that the SelectZylxZhpt mapping can produce:
                // 02, 06, 08 and 99.
                this.ZylxLst = new ObservableCollection<MetaModel>();
                this.ZylxLst.Add(new MetaModel() { Id = "01", Value = "教材解析" });
                this.ZylxLst.Add(new MetaModel() { Id = "02", Value = "教学设计" });
                this.ZylxLst.Add(new MetaModel() { Id = "06", Value = "测试评价" });
                this.ZylxLst.Add(new MetaModel() { Id = "08", Value = "教学素材" });
                this.ZylxLst.Add(new MetaModel() { Id = "99", Value = "其他" });
            }

            // The 智慧平台 list is held in a local variable first, because each item's visibility is
            // set before it is copied into ZylxZhptLst.
            var zylxZhpt = CommonHandle.GetConstDataReal(2020, "资源内容类型智慧平台");
            //资源内容类型智慧平台失败或者没获取到，设置索引基础数据
            if (zylxZhpt == null || zylxZhpt.Count == 0)
            {
                zylxZhpt = new ObservableCollection<MetaModel>();
                zylxZhpt.Add(new MetaModel() { Id = "01", Value = "教学设计" });
                zylxZhpt.Add(new MetaModel() { Id = "02", Value = "素材" });
                zylxZhpt.Add(new MetaModel() { Id = "03", Value = "习题" });
                zylxZhpt.Add(new MetaModel() { Id = "04", Value = "课件" });
                zylxZhpt.Add(new MetaModel() { Id = "05", Value = "学案" });
                zylxZhpt.Add(new MetaModel() { Id = "06", Value = "课程包" });
            }

            // A new collection is assigned through the property setter, so the change notification
            // fires for the bound list.
            this.ZylxZhptLst = new ObservableCollection<MetaModel>();
            foreach (var item in zylxZhpt)
            {
                // Visibility rule: "02", "03" and "05" are always shown, and "01" is shown only
                // when the parameter asks for ShowJxsj. "04", "06" and any other id are hidden.
                // Hidden entries can still be selected in code, as SelectResFile does with "04".
                if (item.Id == "01")
                {
                    if (this.NewResParamter != null && this.NewResParamter.ShowJxsj)
                    {
                        item.IsShow = true;
                    }
                    else
                    {
                        item.IsShow = false;
                    }
                }
                else if (item.Id == "02" || item.Id == "03" || item.Id == "05")
                {
                    item.IsShow = true;
                }
                else
                {
                    item.IsShow = false;
                }
                this.ZylxZhptLst.Add(item);
            }

            // 设置资源类型默认值
            if (!string.IsNullOrEmpty(this.NewResParamter?.InitZyLx) && this.ZylxZhptLst.Any(a => a.Id == this.NewResParamter.InitZyLx))
            {
                // The preset id must exist in the list, which the Any check guarantees before
                // First runs. The item is flagged as Selected, then read back through that flag.
                // Setting SelectZylxZhpt also maps the id into SelectZylx.
                this.ZylxZhptLst.Where(a => a.Id == this.NewResParamter.InitZyLx).First().Selected = true;
                this.SelectZylxZhpt = this.ZylxZhptLst.Where(a => a.Selected)?.FirstOrDefault();
            }

            // ZyFormatLst is loaded before the 智慧平台 format default below, because the
            // SelectZyFormatZhpt setter looks up ids in it.
            this.ZyFormatLst = CommonHandle.GetConstDataReal(1014, "电子文件类型");
            //电子文件类型失败或者没获取到，设置索引基础数据
            if (this.ZyFormatLst == null || this.ZyFormatLst.Count == 0)
            {
                this.ZyFormatLst = new ObservableCollection<MetaModel>();
                this.ZyFormatLst.Add(new MetaModel() { Id = "01", Value = "文本" });
                this.ZyFormatLst.Add(new MetaModel() { Id = "02", Value = "图片" });
                this.ZyFormatLst.Add(new MetaModel() { Id = "04", Value = "音频" });
                this.ZyFormatLst.Add(new MetaModel() { Id = "05", Value = "视频" });
                this.ZyFormatLst.Add(new MetaModel() { Id = "09", Value = "动画" });
                this.ZyFormatLst.Add(new MetaModel() { Id = "10", Value = "课件" });
                this.ZyFormatLst.Add(new MetaModel() { Id = "99", Value = "微课" });
            }

            // The 智慧平台 format list is assigned directly, without the visibility filtering applied
            // to the type list.
            this.ZyFormatZhptLst = CommonHandle.GetConstDataReal(2014, "电子文件类型智慧平台");
            //电子文件类型智慧平台失败或者没获取到，设置索引基础数据
            if (this.ZyFormatZhptLst == null || this.ZyFormatZhptLst.Count == 0)
            {
                this.ZyFormatZhptLst = new ObservableCollection<MetaModel>();
                this.ZyFormatZhptLst.Add(new MetaModel() { Id = "01", Value = "文本" });
                this.ZyFormatZhptLst.Add(new MetaModel() { Id = "02", Value = "图片" });
                this.ZyFormatZhptLst.Add(new MetaModel() { Id = "04", Value = "音频" });
                this.ZyFormatZhptLst.Add(new MetaModel() { Id = "05", Value = "视频" });
                this.ZyFormatZhptLst.Add(new MetaModel() { Id = "09", Value = "H5动画" });
                this.ZyFormatZhptLst.Add(new MetaModel() { Id = "100", Value = "其他" });
            }


            // 设置文件类型默认值
            if (!string.IsNullOrEmpty(this.NewResParamter?.InitZyFormat) && this.ZyFormatZhptLst.Any(a => a.Id == this.NewResParamter.InitZyFormat))
            {
                // This works the same way as the type default. The preset format is used only when
                // its id exists in ZyFormatZhptLst.
                this.ZyFormatZhptLst.Where(a => a.Id == this.NewResParamter.InitZyFormat).First().Selected = true;
                this.SelectZyFormatZhpt = this.ZyFormatZhptLst.Where(a => a.Selected)?.FirstOrDefault();
            }
        }

        private bool CheckUserIsCreated(string strUserID)
        {
            // Returns true when the data access returns a count above zero for this user. InitData
            // then pre-checks the agreement box for users who already have resources.
            if (this.userResDA.GetUserResByCreatedID(strUserID) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取教材信息
        /// </summary>
        public async Task GetBookLst()
        {
            // The book query runs on a pool thread so the caller is not blocked. The collection is
            // updated after the await.
            ObservableCollection<TextBookIdNameModel> lst = null;
            await Task.Factory.StartNew(() =>
            {
                lst = DtpUserBookChapter.Instance.GetBookListRealData();
            });

            this.BookLst.Clear();

            // A null result is treated as an empty list, so the preset-book and empty checks below
            // still apply.
            if (lst == null)
            {
                lst = new ObservableCollection<TextBookIdNameModel>();
            }

            //如果没查询到教材
            if (!string.IsNullOrEmpty(this.NewResParamter?.BookID) && !string.IsNullOrEmpty(this.NewResParamter.BookName) && !lst.Any(a => a.Id == this.NewResParamter.BookID))
            {
                // A preset book the query did not return is added, so the parameter's book can
                // still be shown and selected.
                lst.Add(new TextBookIdNameModel() { Id = this.NewResParamter.BookID, Name = this.NewResParamter.BookName });
            }

            // If there are no books at all, ShowSetBook is raised and the method returns early.
            // BookLst stays cleared and SelectBook keeps its previous value.
            if (lst.Count == 0)
            {
                this.ShowSetBook = true;
                return;
            }

            this.ShowSetBook = false;
            foreach (var _item in lst)
            {
                this.BookLst.Add(_item);
            }

            // This selects the book matching the parameter's BookID. With no parameter, or no
            // match, SelectBook becomes null, which also blanks Tbid and TbName in UserResModel.
            this.SelectBook = lst.Where(a => a.Id == this.NewResParamter?.BookID).FirstOrDefault();
        }

        /// <summary>
        /// 获取章节数据
        /// </summary>
        public void GetChapterData()
        {
            // The chapter list is always reset first. The null chapter selection also blanks the
            // chapter fields of UserResModel.
            this.ChapterList.Clear();
            this.SelectChapter = null;

            //如果没有选择教材
            if (this.SelectBook == null)
            {
                return;
            }

            // Chapters are fetched for the selected book as a flat list. Only root chapters, those
            // whose PId is empty or "0", go into ChapterList; descendants are reached through
            // ParentChapter links.
            var listAll = this.chapterDA.GetChaptersByTbId(this.SelectBook.Id);
            if (listAll == null || listAll.Count == 0)
            {
                this.ChapterList.Clear();
                return;
            }

            //循环初始化章节数据
            foreach (ChaptersModel item in listAll)
            {
                if (string.IsNullOrEmpty(item.PId) || item.PId == "0")
                {
                    // Parent links are filled in before the root is added, so every descendant of
                    // a listed root has its ParentChapter set.
                    this.ForeachPropertyNode(listAll, item, item.ID);
                    this.ChapterList.Add(item);
                }

                //如果是补录数据，需要设置默认章节数据
                if (!string.IsNullOrEmpty(this.NewResParamter?.ChapterID) && this.NewResParamter.ChapterID == item.ID)
                {
                    // The preset chapter is matched against every item, not only roots, so a
                    // nested chapter can also become the selection.
                    this.SelectChapter = item;
                }
            }
        }

        /// <summary>
        /// 递归查询子集
        /// </summary>
        /// <param name="list">查找数据源列表</param>
        /// <param name="node">选中章节模型</param>
        /// <param name="id">章节ID</param>
        private void ForeachPropertyNode(ChaptersModelList list, ChaptersModel node, string id)
        {
            // Walks downward from a chapter. For each item whose PId equals the given id, it
            // records the node as its parent and recurses. The walk relies on the PId links
            // forming a tree.
            if (list == null)
            {
                return;
            }

            // With no children the loop body never runs, which ends that branch of the recursion.
            var lst = list.Where(x => x.PId == id).ToList();
            if (lst.Count >= 0)
            {
                foreach (var item in lst)
                {
                    item.ParentChapter = node;
                    this.ForeachPropertyNode(list, item, item.ID);
                }
            }
        }

        /// <summary>
        /// 选择文件
        /// </summary>
        public Tuple<bool, string> SelectResFile()
        {
            // CheckFileExists makes the dialog itself reject names of files that do not exist.
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.CheckFileExists = true;

            StringBuilder sb = new StringBuilder();
            // Builds the filter string as "所有文件(*.*)|*.*|(*.pptx)|*.pptx|..." and then trims the
            // final bar. Because "All files" comes first, any file can be picked, so the extension
            // check below is still needed.
            sb.Append("所有文件(*.*)|*.*|");
            foreach (string _fmt in this.mlstResType)
            {
                sb.Append("(*" + _fmt + ")|*" + _fmt + "|");
            }

            fileDialog.Filter = sb.ToString().TrimEnd('|');

            // A cancelled dialog returns false with an empty message. Callers can use the empty
            // message to tell a cancel apart from a rejected file.
            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return Tuple.Create(false, "");
            }

            // The extension is lowercased so that, for example, "A.PDF" matches ".pdf". All the
            // extension lists hold lowercase entries.
            string resFileExtension = Path.GetExtension(fileDialog.FileName)?.ToLower();

            // 选择的资源格式不允许上传
            if (!this.mlstResType.Contains(resFileExtension))
            {
                return Tuple.Create(false, "选择的资源文件类型不支持上传");
            }

            // 文件是否只读
            FileInfo fileInfo = new FileInfo(fileDialog.FileName);
            if (fileInfo.IsReadOnly)
            {
                return Tuple.Create(false, "该文件为只读文件，不支持上传");
            }

            // 文件是否为空文件
            long fileSize = fileInfo.Length;
            if (fileSize == 0)
            {
                return Tuple.Create(false, "选择的资源文件为空暂不支持上传");
            }

            // 文件大小是否超过限制
            if (fileSize > 314572800)
            {
                return Tuple.Create(false, "请压缩或重新选择,您所选择的文件大于300M");
            }

            this.SelectFilePath = fileDialog.FileName;
            this.ShowFileName = true;
            // Setting FileName also clears the "please upload" warning, because the name is
            // non-empty.
            this.FileName = Path.GetFileName(this.SelectFilePath);

            this.ShowResLX = false;

            //资源标题赋予选择文件的文件名
            this.ResTitle = Path.GetFileNameWithoutExtension(this.SelectFilePath);
            // The format is cleared first, so a file that matches none of the categories below
            // ends up with no 智慧平台 format.
            this.SelectZyFormatZhpt = null;

            // The courseware list is tested before the general text list because every courseware
            // extension also appears in mLstAllTextType. For example, ".pptx" takes this branch
            // and gets format "01" and type "04", and type "04" maps to "02" in SelectZylx.
            if (this.mLstKjTextType.Contains(resFileExtension))
            {
                this.SelectZyFormatZhpt = this.ZyFormatZhptLst.Where(a => a.Id == "01").FirstOrDefault();
                this.SelectZylxZhpt = this.ZylxZhptLst.Where(a => a.Id == "04").FirstOrDefault();
            }
            else if (this.mLstAllTextType.Contains(resFileExtension))
            {
                // Plain documents such as ".pdf" get format "01", but the type is left for the
                // user. The type list is shown and its Selected flags are cleared.
                this.SelectZyFormatZhpt = this.ZyFormatZhptLst.Where(a => a.Id == "01").FirstOrDefault();
                foreach (MetaModel item in this.ZylxZhptLst)
                {
                    item.Selected = false;
                }

                //暂时处理资源类型未选中导致的点报串新建课程包异常问题
                this.ShowResLX = true;
                if (this.NewResParamter != null && this.NewResParamter.ShowZyLX)
                {
                    // The previous type is dropped only when the parameter asks for ShowZyLX.
                    // Otherwise any earlier or preset type selection is kept.
                    this.SelectZylxZhpt = null;
                }
            }
            else if (this.mLstAudioType.Contains(resFileExtension))
            {
                // Audio, video, picture and animation files all get type "02", which maps to "08"
                // in SelectZylx. They differ only in format id: "04", "05", "02" and "09".
                this.SelectZyFormatZhpt = this.ZyFormatZhptLst.Where(a => a.Id == "04").FirstOrDefault();
                this.SelectZylxZhpt = this.ZylxZhptLst.Where(a => a.Id == "02").FirstOrDefault();
            }
            else if (this.mLstVideoType.Contains(resFileExtension))
            {
                this.SelectZyFormatZhpt = this.ZyFormatZhptLst.Where(a => a.Id == "05").FirstOrDefault();
                this.SelectZylxZhpt = this.ZylxZhptLst.Where(a => a.Id == "02").FirstOrDefault();
            }
            else if (this.mLstPictureType.Contains(resFileExtension))
            {
                this.SelectZyFormatZhpt = this.ZyFormatZhptLst.Where(a => a.Id == "02").FirstOrDefault();
                this.SelectZylxZhpt = this.ZylxZhptLst.Where(a => a.Id == "02").FirstOrDefault();
            }
            else if (this.mLstAnimationType.Contains(resFileExtension))
            {
                this.SelectZyFormatZhpt = this.ZyFormatZhptLst.Where(a => a.Id == "09").FirstOrDefault();
                this.SelectZylxZhpt = this.ZylxZhptLst.Where(a => a.Id == "02").FirstOrDefault();
            }

            // Success is reported with an empty message. The new file, title and selections are
            // already in the view-model properties.
            return Tuple.Create(true, "");
        }

        /// <summary>
        /// 新建资源必填信息检测
        /// </summary>
        /// <returns></returns>
        public bool CheckResInfo()
        {
            #region 文件选择检测
            // 文件路径验证
            if (string.IsNullOrEmpty(this.mSelectFilePath))
            {
                // Checks run in a fixed order, and only the first failure sets its warning and
                // returns false. Later fields are not checked until the earlier one is fixed.
                this.SelectFileWarning = "请上传文件";
                return false;
            }

            // The path is checked again here because it may have been preset by the parameter or
            // the file may have been removed after it was picked.
            if (!File.Exists(this.mSelectFilePath))
            {
                this.SelectFileWarning = "选择的文件" + this.FileName + "不存在";
                return false;
            }

            var resFileExtension = Path.GetExtension(this.mSelectFilePath)?.ToLower();
            if (resFileExtension == ".ppt" || resFileExtension == ".pptx")
            {
                // Only .ppt and .pptx files get the page check, with a limit of 100 pages passed
                // to PPTCommand.CheckFile.
                if (!new PPTCommand().CheckFile(this.mSelectFilePath, 100, false, true))
                {
                    this.SelectFileWarning = "抱歉！课件类资源页数最多允许上传不超过100页";
                    return false;
                }
            }
            #endregion

            #region 填写信息检测
            // 资源名称验证
            if (string.IsNullOrEmpty(this.ResTitle))
            {
                this.ResTitleWarning = "请输入资源名称";
                return false;
            }

            // 判断是否包含特殊符号
            if (CommonHandle.CheckIsCoontainSpecialChar(this.ResTitle))
            {
                this.ResTitleWarning = "资源名称不能包含特殊字符:\\ / : * ? \" < > | '";
                return false;
            }

            // 资源类型验证
            if (this.SelectZylxZhpt == null)
            {
                this.ResLxWarning = "请选择资源类型";
                return false;
            }

            // 章节验证
            if (string.IsNullOrEmpty(this.UserResModel.Tbid) || string.IsNullOrEmpty(this.UserResModel.TbName) || string.IsNullOrEmpty(this.UserResModel.OriTreeCode) || string.IsNullOrEmpty(this.UserResModel.OriTreeName))
            {
                this.ChapterWarning = "请选择章节";
                return false;
            }
            #endregion

            #region 资源上报条款检测
            if (!this.AgreeChecked)
            {
                // The agreement text is taken from the shared context, so the warning names the
                // current terms.
                this.AgreeWarning = "请同意" + LanvoToReaderContext.Instance.UploadResInfoText;
                return false;
            }

            #endregion

            // True means the file and the fields are ready for SaveRes.
            return true;
        }

        /// <summary>
        /// 保存资源
        /// </summary>
        public void SaveRes()
        {
            // 保存资源
            this.SetResInfo();
        }

        /// <summary>
        /// 设置资源相关信息
        /// </summary>
        private void SetResInfo()
        {
            // 创建人ID
            var userID = CommonParamter.Instance.LoginUserId;
            // 创建人姓名
            var createdName = CommonParamter.Instance.UserShowName;
            // 创建时间
            var curTime = CommonHandle.GetCurTime();
            //教材ID
            var strTbId = this.mUserResModel.Tbid;

            //更新资源相关信息
            this.mUserResModel.Title = this.ResTitle;

            #region 页面设置选填数据
            // The current calendar year is stored as the resource year.
            if (int.TryParse(DateTime.Now.Year.ToString(), out int year))
            {
                this.mUserResModel.Year = year;
            }

            // Each optional field is copied only when a choice exists, so a null selection leaves
            // the model's earlier value in place.
            if (this.SelectZylx != null)
            {
                this.mUserResModel.ExZynrlID = this.SelectZylx.Id;
                this.mUserResModel.ExZynrlName = this.SelectZylx.Value;
            }

            if (this.SelectZylxZhpt != null)
            {
                this.mUserResModel.ZyLxZhpt = this.SelectZylxZhpt.Id;
                this.mUserResModel.ZyLxZhptName = this.SelectZylxZhpt.Value;
            }

            if (this.mSelectZyFormat != null)
            {
                this.mUserResModel.Dzwjlx = this.mSelectZyFormat.Id;
                this.mUserResModel.DzwjlxName = this.mSelectZyFormat.Value;
            }

            if (this.SelectZyFormatZhpt != null)
            {
                this.mUserResModel.DzwjLxZhpt = this.SelectZyFormatZhpt.Id;
                this.mUserResModel.DzwjLxZhptName = this.SelectZyFormatZhpt.Value;
            }
            #endregion

            #region 获取使用教师的文件夹和新建资源新名称
            //资源存储路径
            string resFolder = LantevanPathHelper.GetResUserFolder(userID);
            //获取文件后缀名
            string ext = Path.GetExtension(this.SelectFilePath).ToLower();

            // The stored file name is the chapter code followed by a timestamp in
            // SdkConstants.DATE_TIME_FORMATE1 format. The same name is used for the local copy and
            // the cloud path.
            string strFileName = this.UserResModel.OriTreeCode + DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE1);
            string resFullPath = string.Empty;
            #endregion

            #region 复制文件到用户资源文件夹，应将视频转为MP4
            ////应将视频转为MP4
            if (this.mLstVideoType.Contains(ext))
            {
                // Every video is converted to .mp4, even one that is already .mp4, and the new
                // extension becomes the resource's FileFormat.
                ext = ".mp4";
                strFileName += ext;
                resFullPath = Path.Combine(resFolder, strFileName);

                // The folder is created here because ffmpeg writes the output file directly. The
                // copy branch goes through UtilityHelper.CopyFile instead.
                if (!Directory.Exists(resFolder))
                {
                    Directory.CreateDirectory(resFolder);
                }

                // Both paths are quoted so spaces survive. The ffmpeg -y flag overwrites an
                // existing output file.
                string arguments = " -i \"" + this.mSelectFilePath + "\" -y \"" + resFullPath + "\"";
                Process composeProcess = SELMELIO.Utilities.ProcessHelper.StartWithoutWindow(LantevanPathHelper.GetffmpegPath(), arguments);
                // Conversion is synchronous: the save waits for ffmpeg to exit, then pauses before
                // checking the output.
                composeProcess.WaitForExit();
                composeProcess.Close();
                composeProcess.Dispose();
                System.Threading.Thread.Sleep(1500);

                // 关闭后台进程
                try
                {
                    // Any ffmpeg processes found by name are killed one by one with a pause
                    // between them. Exceptions here are ignored so the save can go on.
                    foreach (Process p in Process.GetProcessesByName("ffmpeg.exe"))
                    {
                        p.Kill();
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                catch
                {
                    // 关闭失败？貌似也没什么影响
                }

                // A missing output file is the only conversion check. The method stops and reports
                // through DoWorkAgrs.Result without uploading.
                if (!File.Exists(resFullPath))
                {
                    // 视频转码失败就空手
                    if (this.DoWorkAgrs != null)
                    {
                        this.DoWorkAgrs.Result = "视频转码失败,请选择其他格式类型。";
                    }

                    return;
                }
            }
            else
            {
                // Other files keep their lowercased extension and are copied under the generated
                // name.
                strFileName += ext;
                resFullPath = Path.Combine(resFolder, strFileName);

                //拷贝文件
                UtilityHelper.CopyFile(this.mSelectFilePath, resFolder, strFileName, true);
            }
            #endregion

            #region 设置资源其他数据
            //设置资源文件格式
            this.mUserResModel.FileFormat = ext;
            //设置来源
            this.mUserResModel.SourceApp = "web01";
            //设置云端文件路径
            this.mUserResModel.FilePath = string.Format("/my_cloud/{0}/{1}/sys/resuser/{2}", CommonParamter.Instance.OrgsPath, userID, strFileName);
            //获取文件大小及Md5
            this.mUserResModel.FileSize = UtilityHelper.GetFileSize(resFullPath);
            // Size and MD5 are taken from the stored copy, so a converted video is hashed as its
            // .mp4 output.
            var md5Helpr = new Md5Helper();
            //获取md5值
            this.mUserResModel.FileMd5 = md5Helpr.GetFileMd5Value(resFullPath);

            //设置资源状态
            this.mUserResModel.State = 100;
            //范围值
            this.mUserResModel.RangeType = this.GetShareRanngeType();

            //图书章节数据
            if (this.mUserResModel.Tbid.Length == 13)
            {
                // 图书阶段
                this.mUserResModel.Rkxd = this.mUserResModel.Tbid.Substring(1, 1);
                // 图书课程
                this.mUserResModel.Zxxkc = this.mUserResModel.Tbid.Substring(2, 2);
                // 图书年级
                this.mUserResModel.Nj = this.mUserResModel.Rkxd + this.mUserResModel.Tbid.Substring(7, 1);
                // 图书册次
                this.mUserResModel.Fascicule = this.mUserResModel.Tbid.Substring(8, 2);
            }

            //创建时间
            this.mUserResModel.Creator = userID;
            // Creator and modifier are the same user with the same timestamp, taken once at the
            // start of SetResInfo.
            this.mUserResModel.CreatorName = createdName;
            this.mUserResModel.CreateTime = curTime;
            this.mUserResModel.Modifier = userID;
            this.mUserResModel.ModifierName = createdName;
            this.mUserResModel.ModifyTime = curTime;
            // PosType starts at 1. It becomes 3 only after the server accepts the report.
            this.mUserResModel.PosType = 1;

            //本地路径
            this.mUserResModel.FullPath = Path.Combine(resFolder, strFileName);
            //资源ID
            this.mUserResModel.ID = this.mUserResModel.OriTreeCode + SdkConstants.ConvertDateTimeToInt(DateTime.Now);

            //设置自动首页数据
            if (this.NewResParamter != null)
            {
                // Page data is copied only when both the book and the chapter still match the
                // parameter's left-page or right-page chapter. Otherwise it is reset to 0 and
                // empty.
                if (this.NewResParamter.BookID == strTbId && this.NewResParamter.ChapterID == this.UserResModel.OriTreeCode)
                {
                    this.UserResModel.PageNum = this.NewResParamter.PageNum;
                    this.UserResModel.OriTreePos = this.NewResParamter.OriTreePos;
                }
                else if (this.NewResParamter.BookID == strTbId && this.NewResParamter.RightPageChapterID == this.UserResModel.OriTreeCode)
                {
                    this.UserResModel.PageNum = this.NewResParamter.RightPageNum;
                    this.UserResModel.OriTreePos = this.NewResParamter.RightPageOriTreePos;
                }
                else
                {
                    this.UserResModel.PageNum = 0;
                    this.UserResModel.OriTreePos = string.Empty;
                }
            }

            #endregion

            #region 重复检测
            // 不用检测录课资源，录课资源ID是根据录课时传入的参数生成的
            // 不检测综合资源
            if (this.UserResModel.PvtbizType != "201" && string.Compare(this.UserResModel.FileFormat, ".nbex", true) != 0)
            {
                // 是否上传过相同的资源(md5 一致的认为是重复资源)
                string reqUrl = ConfigHelper.WebServerUrl + "resuser/queryResMd5.json";
                var dic = new Dictionary<string, string>();
                dic["type"] = "1";
                dic["res_md5"] = this.mUserResModel.FileMd5;
                dic["res_id"] = this.mUserResModel.ID;
                dic["title"] = this.mUserResModel.Title;
                // The request waits up to 300000 ms, which is five minutes.
                var reqContent = HttpHelper.HttpPost(reqUrl, dic, 300000);

                // 如果检测到这个资源已经在，则直接返回，即使上传到服务端之后也不上报DB，防止串章节了
                Md5ResultModel resMd5 = JsonConvert.DeserializeObject<Md5ResultModel>(reqContent);
                // Only State 110 lets the save continue. Any other state, or a null parsed result,
                // stops the save with the server's message or a default message.
                if (resMd5?.State != 110)
                {
                    if (this.DoWorkAgrs != null)
                    {
                        this.DoWorkAgrs.Result = !string.IsNullOrEmpty(resMd5?.Msg) ? resMd5.Msg : "您已上传该资源，请不要重复上传";
                    }

                    return;
                }

                // When the resource is shared with the school (range "4"), a second query is sent
                // by GET with only the MD5 and the id.
                if (this.mUserResModel.RangeType == "4")
                {
                    string sameSchoolresMd5 = HttpHelper.HttpGet(ConfigHelper.WebServerUrl + "resuser/queryResMd5.json" + "?res_md5=" + this.mUserResModel.FileMd5 + "&res_id=" + this.mUserResModel.ID);

                    // 如果检测到这个资源已经在，则直接返回，即使上传到服务端之后也不上报DB，防止串章节了
                    Md5ResultModel sameSchoolResMd5 = JsonConvert.DeserializeObject<Md5ResultModel>(sameSchoolresMd5);
                    if (sameSchoolResMd5?.State != 110)
                    {
                        if (this.DoWorkAgrs != null)
                        {
                            this.DoWorkAgrs.Result = !string.IsNullOrEmpty(sameSchoolResMd5?.Msg) ? sameSchoolResMd5.Msg : "分享失败，本校内已有该资源";
                        }

                        return;
                    }
                }
            }

            #endregion

            #region 上传文件云端

            // 计算资源保存到服务端的路径
            string strResSaveFolder = PathHelper.GetServerSaveDir(this.UserResModel.FilePath);

            // 转换路径
            string strLocalPath = PathHelper.GetConvertPath(this.UserResModel.FullPath);

            // The upload happens only after all local preparation and the duplicate checks. A
            // failed upload stops the save before anything is reported.
            var uploadResult = this.mUpload.UploadFile2(strLocalPath, strResSaveFolder);
            if (!uploadResult)
            {
                if (this.DoWorkAgrs != null)
                {
                    this.DoWorkAgrs.Result = "资源文件上传云端失败!";
                }

                return;
            }
            #endregion

            #region  上传缩略图

            //上传资源缩略图数据
            if (!string.IsNullOrEmpty(this.NewResParamter?.ThumbFile) && File.Exists(this.NewResParamter.ThumbFile))
            {
                // The thumbnail goes into a subfolder named after the resource id, saved as
                // "thumb0.jpg". Failure is only logged, and the save continues.
                string thumbPath = strResSaveFolder.TrimEnd('/', '\\') + "/" + this.UserResModel.ID;

                if (!this.mUpload.UploadFile2(this.NewResParamter.ThumbFile, thumbPath, "thumb0.jpg"))
                {
                    LogHelper.Instance.Error("上传用户资源缩略图失败，本地路径：" + this.NewResParamter.ThumbFile + "，云端路径：" + thumbPath + "。");
                }
            }
            #endregion

            #region 上报数据
            List<UserResourceModel> plResList = new List<UserResourceModel>();
            plResList.Add(this.UserResModel);
            // The record is sent as a one-element JSON list under the "resList" key.
            string jsonStr = this.mJsonOper.ListToJson(plResList);
            Dictionary<string, string> reqParam = new Dictionary<string, string>();
            reqParam.Add("resList", jsonStr);
            var resValue = HttpHelper.HttpPost(ConfigHelper.WebServerUrl + "resuser/save.json", reqParam);
            var otValue = this.mJsonOper.JsonsDeserialize<ReturnJsonUserResourcesModel>(resValue);
            // Only result "110" sets PosType to 3 and inserts the record locally. Any other result
            // sets DoWorkAgrs.Result to "Error", but the tracker event and the callbacks below
            // still run.
            if (otValue?.Result == "110")
            {
                // 保存到本地DB
                this.UserResModel.PosType = 3;
                this.userResDA.InsertUserResurce(this.UserResModel);
            }
            else
            {
                if (this.DoWorkAgrs != null)
                {
                    this.DoWorkAgrs.Result = "Error";
                }

                LogHelper.Instance.Error("新建资源内上传文件成功之后上报数据失败:[" + otValue?.Result + "]。");
            }
            #endregion

            #region 埋点
            // The tracker event is sent whether or not the report succeeded, with the resource id
            // as Passive.
            ITracker tracker = TrackerManager.Tracker;
            SELMELIO.DataAnalytics.Activity.FullActivity fullActivity = new SELMELIO.DataAnalytics.Activity.FullActivity()
            {
                ActionId = "jx200066",
                Passive = this.UserResModel.ID,
                FromPos = mClassPath + ".SetResInfo",
                Params = "新建资源无分享"
            };
            tracker.OnEvent(fullActivity);
            #endregion

            // The upload callback and the reference copy are handed to ThreadEx.Run, so SetResInfo
            // returns without waiting for them.
            ThreadEx.Run(() =>
            {
                this.UploadDataCallback?.Invoke(this.UserResModel.ID, this.mUserResModel.ZyLxZhpt, "数字教材_资源上传", "jc_resource_upload");
                UtilityHelper.CopyFileToReference(this.UserResModel);
            });
        }

        /// <summary>
        /// 分享资源范围，3=群组(班级)；4=群组(学校)
        /// </summary>
        private string GetShareRanngeType()
        {
            // Sharing with the school takes priority: if both boxes are checked, the result is
            // "4". Group alone gives "3", and neither gives "0". NotShareRes is not consulted.
            string strValue = "0";
            if (this.ShareSameSchoolRes)
            {
                strValue = "4";
            }
            else if (this.ShareGroupRes)
            {
                strValue = "3";
            }

            return strValue;
        }
    }
}

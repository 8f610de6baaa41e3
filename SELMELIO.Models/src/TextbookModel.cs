/*
 * Describes one textbook record that is both stored in a table and exchanged as JSON. Most
 * persisted properties carry a Column name for the table given by TableAttribute and a
 * JsonProperty name for Newtonsoft, and the two names do not always match. Each property only
 * wraps a backing field, so limits such as MaxLength, NotNull and Default are declared here and
 * this class enforces none of them when a value is assigned. The chapter, sub-chapter and resource
 * collections, IsChecked and SumSize are marked JsonIgnore and have no Column, so they live only
 * in memory. Clone copies the record by writing it to a JSON string and reading that string back.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SELMELIO.Attributes;
using SELMELIO.Utilities;

namespace SELMELIO.Models
{
    /// <summary>
    /// 教材模型
    /// </summary>
    [TableAttribute("textbooks")]
    public class TextbookModel : BaseModel
    {
        /// <summary>
        /// Backing field for ID, the primary key, mapped to id in both the table and JSON. ID and
        /// Name are the only virtual properties, so a subclass can override how either is read or
        /// stored.
        /// </summary>
        private string mID;

        /// <summary>
        /// 教材ID
        /// </summary>
        [PrimaryKey]
        [MaxLength(20)]
        [JsonProperty("id")]
        [Column("id")]
        [NotNull]
        [Unique]
        public virtual string ID
        {
            get
            {
                return this.mID;
            }
            set
            {
                this.mID = value;
            }
        }

        /// <summary>
        /// Backing field for Name. NotNull and MaxLength(200) are declared on the property, but the
        /// setter stores null or a longer string unchanged, so no check happens at assignment.
        /// </summary>
        private string mName;

        /// <summary>
        /// 教材名称
        /// </summary>
        [NotNull]
        [MaxLength(200)]
        [Column("name")]
        [JsonProperty("name")]
        public virtual string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                this.mName = value;
            }
        }

        /// <summary>
        /// Backing field for Isbn; both the column and the JSON key are isbn, limited to 32
        /// characters by attribute.
        /// </summary>
        private string mIsbn;

        /// <summary>
        /// ISBN号
        /// </summary>
        [JsonProperty("isbn")]
        [MaxLength(32)]
        [Column("isbn")]
        public string Isbn
        {
            get
            {
                return this.mIsbn;
            }
            set
            {
                this.mIsbn = value;
            }
        }

        /// <summary>
        /// Backing field for State, mapped to s_state in both places. Being an int it can never be
        /// null and reads 0 on a new instance until it is assigned.
        /// </summary>
        private int mState;

        /// <summary>
        /// 状态
        /// </summary>
        [NotNull]
        [Column("s_state")]
        [JsonProperty("s_state")]
        public int State
        {
            get
            {
                return mState;
            }
            set
            {
                this.mState = value;
            }
        }

        /// <summary>
        /// Backing field for SubHeading, allowed 32 characters, far fewer than the 200 allowed for
        /// Name.
        /// </summary>
        private string mSubHeading;

        /// <summary>
        /// 副标题
        /// </summary>
        [JsonProperty("sub_heading")]
        [MaxLength(32)]
        [Column("sub_heading")]
        public string SubHeading
        {
            get
            {
                return this.mSubHeading;
            }
            set
            {
                this.mSubHeading = value;
            }
        }

        /// <summary>
        /// Backing field for ExContentVersion, a string version kept apart from the numeric
        /// TbVersion and ResVersion further down.
        /// </summary>
        private string mExContentVersion;

        /// <summary>
        /// 资源版本
        /// </summary>
        [JsonProperty("ex_content_version")]
        [MaxLength(32)]
        [Column("ex_content_version")]
        public string ExContentVersion
        {
            get
            {
                return this.mExContentVersion;
            }
            set
            {
                this.mExContentVersion = value;
            }
        }

        /// <summary>
        /// Backing field for Creator. It shares the s_ prefix, in both column and JSON key, with
        /// the other audit fields: s_creator_name, s_create_time, s_modifier, s_modifier_name and
        /// s_modify_time.
        /// </summary>
        private string mCreator;

        /// <summary>
        /// 创建者
        /// </summary>
        [JsonProperty("s_creator")]
        [Column("s_creator")]
        [MaxLength(64)]
        public string Creator
        {
            get
            {
                return this.mCreator;
            }
            set
            {
                this.mCreator = value;
            }
        }

        /// <summary>
        /// Backing field for CreatorName, allowed 100 characters against the 64 allowed for
        /// Creator.
        /// </summary>
        private string mCreatorName;

        /// <summary>
        /// 创建者名称
        /// </summary>
        [MaxLength(100)]
        [Column("s_creator_name")]
        [JsonProperty("s_creator_name")]
        public string CreatorName
        {
            get
            {
                return this.mCreatorName;
            }
            set
            {
                this.mCreatorName = value;
            }
        }

        /// <summary>
        /// Backing field for CreateTime. The time is held as a string of at most 32 characters, so
        /// no date format is parsed or checked here.
        /// </summary>
        private string mCreateTime;

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("s_create_time")]
        [MaxLength(32)]
        [Column("s_create_time")]
        public string CreateTime
        {
            get
            {
                return this.mCreateTime;
            }
            set
            {
                this.mCreateTime = value;
            }
        }

        /// <summary>
        /// Backing field for Modifier, with the same 64-character limit as Creator.
        /// </summary>
        private string mModifier;

        /// <summary>
        /// 修改者
        /// </summary>
        [MaxLength(64)]
        [JsonProperty("s_modifier")]
        [Column("s_modifier")]
        public string Modifier
        {
            get
            {
                return this.mModifier;
            }
            set
            {
                this.mModifier = value;
            }
        }

        /// <summary>
        /// Backing field for ModifierName, with the same 100-character limit as CreatorName.
        /// </summary>
        private string mModifierName;

        /// <summary>
        /// 修改者名称
        /// </summary>
        [MaxLength(100)]
        [JsonProperty("s_modifier_name")]
        [Column("s_modifier_name")]
        public string ModifierName
        {
            get
            {
                return this.mModifierName;
            }
            set
            {
                this.mModifierName = value;
            }
        }

        /// <summary>
        /// Backing field for ModifyTime, a string like CreateTime and bound by the same
        /// 32-character limit.
        /// </summary>
        private string mModifyTime;

        /// <summary>
        /// 修改时间
        /// </summary>
        [MaxLength(32)]
        [Column("s_modify_time")]
        [JsonProperty("s_modify_time")]
        public string ModifyTime
        {
            get
            {
                return this.mModifyTime;
            }
            set
            {
                this.mModifyTime = value;
            }
        }

        /// <summary>
        /// Backing field for FileType1. The properties ending in 1 (FileType1, FilePath1, Size1,
        /// Md5_1, PackFileTime1) describe the first resource part and those ending in 2 the second,
        /// so keep the two groups in step when adding a field.
        /// </summary>
        private string mFileType1;

        /// <summary>
        /// 第一部分资源类型
        /// </summary>
        [MaxLength(32)]
        [Column("file_type_1")]
        [JsonProperty("file_type_1")]
        public string FileType1
        {
            get
            {
                return this.mFileType1;
            }
            set
            {
                this.mFileType1 = value;
            }
        }

        /// <summary>
        /// Backing field for FileType2, the second-part counterpart of FileType1 with the same
        /// 32-character limit.
        /// </summary>
        private string mFileType2;

        /// <summary>
        /// 第二部分资源类型
        /// </summary>
        [JsonProperty("file_type_2")]
        [MaxLength(32)]
        [Column("file_type_2")]
        public string FileType2
        {
            get
            {
                return this.mFileType2;
            }
            set
            {
                this.mFileType2 = value;
            }
        }

        /// <summary>
        /// Backing field for LocalPath. Its JSON key LocalPath and its column localPath differ only
        /// in case, unlike the lower-case names used elsewhere, so both strings must be kept
        /// exactly as written when editing.
        /// </summary>
        private string mLocalPath;

        /// <summary>
        /// 本地路径
        /// </summary>
        [MaxLength(255)]
        [JsonProperty("LocalPath")]
        [Column("localPath")]
        public string LocalPath
        {
            get
            {
                return this.mLocalPath;
            }
            set
            {
                this.mLocalPath = value;
            }
        }

        /// <summary>
        /// Backing field for FilePath1, which may hold 300 characters, more than the 255 allowed
        /// for LocalPath.
        /// </summary>
        private string mFilePath1;

        /// <summary>
        /// 第一部分资源路径
        /// </summary>
        [MaxLength(300)]
        [JsonProperty("path_1")]
        [Column("path_1")]
        public string FilePath1
        {
            get
            {
                return this.mFilePath1;
            }
            set
            {
                this.mFilePath1 = value;
            }
        }

        private string mFilePath2;

        /// <summary>
        /// 第二部分资源路径
        /// </summary>
        [MaxLength(300)]
        [Column("path_2")]
        [JsonProperty("path_2")]
        public string FilePath2
        {
            get
            {
                return this.mFilePath2;
            }
            set
            {
                this.mFilePath2 = value;
            }
        }

        /// <summary>
        /// Backing field for Size1, a long with no MaxLength that starts at 0. The unit is not
        /// fixed by anything in this class.
        /// </summary>
        private long mSize1;

        /// <summary>
        /// 第一部分资源大小
        /// </summary>
        [JsonProperty("size_1")]
        [Column("size_1")]
        public long Size1
        {
            get
            {
                return mSize1;
            }
            set
            {
                this.mSize1 = value;
            }
        }

        /// <summary>
        /// Backing field for Size2, the second-part counterpart of Size1.
        /// </summary>
        private long mSize2;

        /// <summary>
        /// 第二部分资源大小
        /// </summary>
        [JsonProperty("size_2")]
        [Column("size_2")]
        public long Size2
        {
            get
            {
                return mSize2;
            }
            set
            {
                this.mSize2 = value;
            }
        }

        /// <summary>
        /// Backing field for Md5_1, stored as text of up to 100 characters. Nothing in this class
        /// computes it or compares it with the file at FilePath1.
        /// </summary>
        private string mMd5_1;

        /// <summary>
        /// 资源1MD5值
        /// </summary>
        [MaxLength(100)]
        [Column("md5_1")]
        [JsonProperty("md5_1")]
        public string Md5_1
        {
            get
            {
                return this.mMd5_1;
            }
            set
            {
                this.mMd5_1 = value;
            }
        }

        /// <summary>
        /// Backing field for Md5_2, paired with the second resource part.
        /// </summary>
        private string mMd5_2;

        /// <summary>
        /// 资源2MD5值
        /// </summary>
        [JsonProperty("md5_2")]
        [MaxLength(100)]
        [Column("md5_2")]
        public string Md5_2
        {
            get
            {
                return this.mMd5_2;
            }
            set
            {
                this.mMd5_2 = value;
            }
        }

        /// <summary>
        /// Backing field for PackFileTime1. Both pack times share one summary and are told apart
        /// only by the suffix, like the other paired fields.
        /// </summary>
        private string mPackFileTime1;

        /// <summary>
        /// 打包时间
        /// </summary>
        [MaxLength(32)]
        [JsonProperty("packfile_time1")]
        [Column("packfile_time1")]
        public string PackFileTime1
        {
            get
            {
                return this.mPackFileTime1;
            }
            set
            {
                this.mPackFileTime1 = value;
            }
        }

        /// <summary>
        /// Backing field for PackFileTime2, mapped to packfile_time2 in both places.
        /// </summary>
        private string mPackFileTime2;

        /// <summary>
        /// 打包时间
        /// </summary>
        [JsonProperty("packfile_time2")]
        [MaxLength(32)]
        [Column("packfile_time2")]
        public string PackFileTime2
        {
            get
            {
                return this.mPackFileTime2;
            }
            set
            {
                this.mPackFileTime2 = value;
            }
        }

        /// <summary>
        /// Backing field for EncrpytionType. The same spelling appears in the column name and the
        /// JSON key, so the property can be renamed freely but the attribute strings cannot. As an
        /// int? it can hold null, a state distinct from the declared Default(1).
        /// </summary>
        private int? mEncrpytionType;

        /// <summary>
        /// 加解密方式
        /// </summary>
        [JsonProperty("encrpytion_type")]
        [Default(1)]
        [Column("encrpytion_type")]
        public int? EncrpytionType
        {
            get
            {
                return this.mEncrpytionType;
            }
            set
            {
                this.mEncrpytionType = value;
            }
        }

        /// <summary>
        /// Backing field for Provider, up to 100 characters, mapped to provider in both places.
        /// </summary>
        private string mProvider;

        /// <summary>
        /// 提供方
        /// </summary>
        [MaxLength(100)]
        [Column("provider")]
        [Default(1)]
        [JsonProperty("provider")]
        public string Provider
        {
            get
            {
                return this.mProvider;
            }
            set
            {
                this.mProvider = value;
            }
        }

        /// <summary>
        /// Backing field for ChapterJson, the chapter catalogue kept as raw JSON text with no
        /// length limit. This class never parses it into Lsthapters or SubChaptersList.
        /// </summary>
        private string mChapterJson;

        /// <summary>
        /// 章节目录
        /// </summary>
        [JsonProperty("chapter_json")]
        [Column("chapter_json")]
        public string ChapterJson
        {
            get
            {
                return this.mChapterJson;
            }
            set
            {
                this.mChapterJson = value;
            }
        }

        /// <summary>
        /// Backing field for BookS. The start and end volumes are strings of at most 4 characters,
        /// so comparing them as numbers requires the caller to parse them.
        /// </summary>
        private string mBookS;

        /// <summary>
        /// 开始册
        /// </summary>
        [MaxLength(4)]
        [Column("ex_books")]
        [JsonProperty("ex_books")]
        public string BookS
        {
            get
            {
                return this.mBookS;
            }
            set
            {
                this.mBookS = value;
            }
        }

        /// <summary>
        /// Backing field for BookE, mapped to ex_booke in both places with the same 4-character
        /// limit as BookS.
        /// </summary>
        private string mBookE;

        /// <summary>
        /// 结束册
        /// </summary>
        [JsonProperty("ex_booke")]
        [Column("ex_booke")]
        [MaxLength(4)]
        public string BookE
        {
            get
            {
                return this.mBookE;
            }
            set
            {
                this.mBookE = value;
            }
        }

        /// <summary>
        /// Backing field for SourceID, up to 32 characters, mapped to source_id.
        /// </summary>
        private string mSourceID;

        /// <summary>
        /// 来源标识号
        /// </summary>
        [MaxLength(32)]
        [Column("source_id")]
        [JsonProperty("source_id")]
        public string SourceID
        {
            get
            {
                return this.mSourceID;
            }
            set
            {
                this.mSourceID = value;
            }
        }

        /// <summary>
        /// Backing field for PageS, a 4-character string mapped to ex_pages, in the same pattern as
        /// BookS.
        /// </summary>
        private string mPageS;

        /// <summary>
        /// 开始页
        /// </summary>
        [JsonProperty("ex_pages")]
        [Column("ex_pages")]
        [MaxLength(4)]
        public string PageS
        {
            get
            {
                return this.mPageS;
            }
            set
            {
                this.mPageS = value;
            }
        }

        /// <summary>
        /// Backing field for PageE. Unlike PageS, PageE has no Column, JsonProperty or MaxLength
        /// attribute, so Newtonsoft uses the property name PageE as its JSON key.
        /// </summary>
        private string mPageE;

        /// <summary>
        /// 结束页
        /// </summary>
        public string PageE
        {
            get
            {
                return this.mPageE;
            }
            set
            {
                this.mPageE = value;
            }
        }

        /// <summary>
        /// Backing field for ImageSource, which is read from and written to the JSON key cover_url
        /// but, unlike the stored fields around it, has no Column attribute.
        /// </summary>
        private string imageSource;

        /// <summary>
        /// 封面
        /// </summary>
        [JsonProperty("cover_url")]
        public string ImageSource
        {
            get
            {
                return imageSource;
            }
            set
            {
                imageSource = value;
            }
        }

        private List<ChaptersModel> mLstChapters;

        /// <summary>
        /// JsonIgnore makes Newtonsoft neither write nor read Lsthapters. Without a Column
        /// attribute as well, this list exists only while the object is in memory.
        /// </summary>
        [JsonIgnore]
        public List<ChaptersModel> Lsthapters
        {
            set
            {
                mLstChapters = value;
            }
            get
            {
                return mLstChapters;
            }
        }

        private ChaptersModelList mSubChaptersList;

        /// <summary>
        /// SubChaptersList is likewise excluded from JSON and has no column. It is held separately
        /// from both ChapterJson and Lsthapters.
        /// </summary>
        [JsonIgnore]
        public ChaptersModelList SubChaptersList
        {
            get
            {
                return mSubChaptersList;
            }
            set
            {
                mSubChaptersList = value;
            }
        }

        private List<ResourcesModel> mLstResInfo;

        /// <summary>
        /// LstResInfo, the attached resource list, is kept out of JSON by JsonIgnore and has no
        /// column either.
        /// </summary>
        [JsonIgnore]
        public List<ResourcesModel> LstResInfo
        {
            set
            {
                mLstResInfo = value;
            }
            get
            {
                return mLstResInfo;
            }
        }

        /// <summary>
        /// Backing field for ED, the publisher, mapped to ed in both places.
        /// </summary>
        private string mED;

        /// <summary>
        /// 出版社
        /// </summary>
        [JsonProperty("ed")]
        [MaxLength(100)]
        [Column("ed")]
        public string ED
        {
            get
            {
                return this.mED;
            }
            set
            {
                this.mED = value;
            }
        }

        /// <summary>
        /// Backing field for PublicationTime, a free-text string of up to 100 characters rather
        /// than a parsed date.
        /// </summary>
        private string mPublicationTime;

        /// <summary>
        /// 出版时间
        /// </summary>
        [Column("publication_time")]
        [MaxLength(100)]
        [JsonProperty("publication_time")]
        public string PublicationTime
        {
            get
            {
                return this.mPublicationTime;
            }
            set
            {
                this.mPublicationTime = value;
            }
        }

        /// <summary>
        /// Backing field for Folio, the format, up to 100 characters.
        /// </summary>
        private string mFolio;

        /// <summary>
        /// 开本
        /// </summary>
        [Column("folio")]
        [MaxLength(100)]
        [JsonProperty("folio")]
        public string Folio
        {
            get
            {
                return this.mFolio;
            }
            set
            {
                this.mFolio = value;
            }
        }

        /// <summary>
        /// Backing field for Series, up to 100 characters. It is a separate value from
        /// TextbookSeries further down.
        /// </summary>
        private string mSeries;

        /// <summary>
        /// 丛书
        /// </summary>
        [JsonProperty("series")]
        [MaxLength(100)]
        [Column("series")]
        public string Series
        {
            get
            {
                return this.mSeries;
            }
            set
            {
                this.mSeries = value;
            }
        }

        /// <summary>
        /// Backing field for Content, the remark text. At 1000 characters it has the largest
        /// MaxLength in the class.
        /// </summary>
        private string mContent;

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(1000)]
        [Column("content")]
        [JsonProperty("content")]
        public string Content
        {
            get
            {
                return this.mContent;
            }
            set
            {
                this.mContent = value;
            }
        }

        private bool mIsChecked;

        /// <summary>
        /// IsChecked is a flag held only in memory: JsonIgnore keeps it out of JSON and it has no
        /// column.
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            get
            {
                return mIsChecked;
            }
            set
            {
                mIsChecked = value;
            }
        }

        private double mSumSize;

        /// <summary>
        /// SumSize is a double, unlike the long sizes, and is excluded from JSON and the table.
        /// Nothing here derives it from Size1, Size2 or the other sizes.
        /// </summary>
        [JsonIgnore]
        public double SumSize
        {
            get
            {
                return mSumSize;
            }
            set
            {
                mSumSize = value;
            }
        }

        /// <summary>
        /// Backing field for IsProcessTB. The Default(true) attribute does not set the field, so a
        /// newly constructed instance holds false until it is assigned.
        /// </summary>
        private bool mIsProcessTB;

        /// <summary>
        /// 处理过的课本
        /// </summary>
        [Default(true)]
        [Column("is_process_tb")]
        [JsonProperty("is_process_tb")]
        public bool IsProcessTB
        {
            get
            {
                return mIsProcessTB;
            }
            set
            {
                mIsProcessTB = value;
            }
        }

        /// <summary>
        /// Backing field for ResSize, a long mapped to res_size.
        /// </summary>
        private long mResSize;

        /// <summary>
        /// 资源大小
        /// </summary>
        [JsonProperty("res_size")]
        [Column("res_size")]
        public long ResSize
        {
            get
            {
                return mResSize;
            }
            set
            {
                mResSize = value;
            }
        }

        /// <summary>
        /// Backing field for BookSize. Its Default(0) matches the value a long field already has on
        /// a new instance.
        /// </summary>
        private long mBookSize;

        /// <summary>
        /// 教材大小
        /// </summary>
        [JsonProperty("book_size")]
        [Column("book_size")]
        [Default(0)]
        public long BookSize
        {
            get
            {
                return mBookSize;
            }
            set
            {
                mBookSize = value;
            }
        }

        /// <summary>
        /// Backing field for TbVersion, a numeric version with Default(0), mapped to tb_version.
        /// </summary>
        private long mTbVersion;

        /// <summary>
        /// 教材版本
        /// </summary>
        [JsonProperty("tb_version")]
        [Column("tb_version")]
        [Default(0)]
        public long TbVersion
        {
            get
            {
                return mTbVersion;
            }
            set
            {
                mTbVersion = value;
            }
        }

        /// <summary>
        /// Backing field for ResVersion, mapped to res_version. It is numeric, whereas
        /// ExContentVersion, which has the same summary, is a string.
        /// </summary>
        private long mResVersion;

        /// <summary>
        /// 资源版本
        /// </summary>
        [Column("res_version")]
        [Default(0)]
        [JsonProperty("res_version")]
        public long ResVersion
        {
            get
            {
                return mResVersion;
            }
            set
            {
                mResVersion = value;
            }
        }

        /// <summary>
        /// Backing field for TextbookSeries. The column is ex_bookseries but the JSON key is
        /// ex_bookType, so the JSON and table names for this value are unrelated.
        /// </summary>
        private string mTextbookSeries;

        /// <summary>
        /// 教材系列
        /// </summary>
        [Column("ex_bookseries")]
        [Default("")]
        [JsonProperty("ex_bookType")]
        [MaxLength(20)]
        public string TextbookSeries
        {
            get
            {
                return this.mTextbookSeries;
            }
            set
            {
                this.mTextbookSeries = value;
            }
        }

        /// <summary>
        /// Backing field for TextbookXD, an int stored in column ex_bookrkxd and exchanged under
        /// the JSON key rkxd.
        /// </summary>
        private int mTextbookXD;

        /// <summary>
        /// 入库形式
        /// </summary>
        [Default(0)]
        [Column("ex_bookrkxd")]
        [JsonProperty("rkxd")]
        [MaxLength(20)]
        public int TextbookXD
        {
            get
            {
                return this.mTextbookXD;
            }
            set
            {
                this.mTextbookXD = value;
            }
        }

        /// <summary>
        /// Backing field for ShowName, mapped to show_name in both places, with no MaxLength
        /// declared.
        /// </summary>
        private string showName;

        /// <summary>
        /// 显示的名称
        /// </summary>
        [JsonProperty("show_name")]
        [Column("show_name")]
        public string ShowName
        {
            get
            {
                return showName;
            }
            set
            {
                showName = value;
            }
        }

        /// <summary>
        /// Produces a copy by writing this model to a JSON string and building a new TextbookModel
        /// from that string.
        /// </summary>
        public TextbookModel Clone()
        {
            // Only what JsonHelper writes reaches the copy. The members marked JsonIgnore are the
            // ones Newtonsoft skips, so in the clone they come back as null, false or 0.
            string str = JsonHelper.Serializable(this);
            // The deserialized instance is built from the string rather than from this object, so
            // assigning to the clone's scalar properties leaves the original unchanged.
            TextbookModel tm = JsonHelper.Deserializable<TextbookModel>(str);
            return tm;
        }
    }
}

/*
 * Holds one row of the reading_reses table as a mutable model that also gives the shape of its
 * JSON form. Each property pairs a private backing field with a getter that returns it and a
 * setter that hands the new value to ChkAndSet, inherited from BaseModel. Attributes from
 * SELMELIO.Attributes declare column names, keys, lengths and defaults, and Newtonsoft's
 * JsonProperty names each serialized key. Clone builds a new instance through those same setters,
 * and IsSame walks the properties in the same order and returns false at the first difference.
 * When a property is added, Clone and IsSame need matching entries.
 */
using SELMELIO.Attributes;
using SELMELIO.Models;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// Each public property maps to a column of the reading_reses table and to a JSON key, except
    /// where a property carries no such attribute.
    /// </summary>
    [Table("reading_reses")]
    public class ReadingResModel : BaseModel
    {
        /// <summary>
        /// The JSON key for ID is temp_id rather than id, although the database column is id.
        /// </summary>
        private int? mID;
        /// <summary>
        /// ID is the primary key and is marked unique and not null, yet the property is an int?.
        /// </summary>
        [PrimaryKey]
        [JsonProperty("temp_id")]
        [Column("id")]
        [NotNull]
        [Unique]
        public int? ID
        {
            // The getter returns the backing field with no conversion or fallback, so an unset ID
            // reads as null even though the mapping marks the column not null.
            get
            {
                return this.mID;
            }
            set
            {
                // Like every setter in the class, this passes the backing field by reference to
                // ChkAndSet instead of assigning it, so whatever ChkAndSet does on a write happens
                // the same way for each property. A new property should keep this pattern to
                // behave like the rest.
                this.ChkAndSet(ref this.mID, value);
            }
        }

        private string mResID;
        /// <summary>
        /// ResID allows up to 64 characters. The limit exists only as an attribute, and nothing in
        /// this class checks the length itself.
        /// </summary>
        [Column("resid")]
        [JsonProperty("resid")]
        [MaxLength(64)]
        public string ResID
        {
            get
            {
                return this.mResID;
            }
            set
            {
                this.ChkAndSet(ref this.mResID, value);
            }
        }

        /// <summary>
        /// TbId and Title are both marked NotNull in the table mapping, so a save may fail when
        /// either of them is null.
        /// </summary>
        private string mTbid;
        /// <summary>
        /// The field starts as null and the class declares no constructor, so a model created with
        /// new holds a null TbId until a caller assigns one.
        /// </summary>
        [Column("tb_id")]
        [JsonProperty("tb_id")]
        [NotNull]
        [MaxLength(20)]
        public string TbId
        {
            get
            {
                return this.mTbid;
            }
            set
            {
                this.ChkAndSet(ref this.mTbid, value);
            }
        }

        private string mKeywords;
        /// <summary>
        /// Keywords is a single string of up to 128 characters. Nothing here splits it, so any list
        /// form is up to the code that writes and reads it.
        /// </summary>
        [Column("keywords")]
        [JsonProperty("keywords")]
        [MaxLength(128)]
        public string Keywords
        {
            get
            {
                return this.mKeywords;
            }
            set
            {
                this.ChkAndSet(ref this.mKeywords, value);
            }
        }

        private string mResume;
        /// <summary>
        /// Resume is limited to 100 characters, shorter than the 128 allowed for Title and
        /// Keywords.
        /// </summary>
        [Column("resume")]
        [JsonProperty("resume")]
        [MaxLength(100)]
        public string Resume
        {
            get
            {
                return this.mResume;
            }
            set
            {
                this.ChkAndSet(ref this.mResume, value);
            }
        }

        private string mTitle;
        /// <summary>
        /// Title shares the 128-character limit of Keywords. With TbId and ID, it is one of the
        /// three properties marked NotNull.
        /// </summary>
        [Column("title")]
        [JsonProperty("title")]
        [MaxLength(128)]
        [NotNull]
        public string Title
        {
            get
            {
                return this.mTitle;
            }
            set
            {
                this.ChkAndSet(ref this.mTitle, value);
            }
        }

        private string mYear;
        /// <summary>
        /// Year is held as text of at most six characters rather than as a number, so IsSame
        /// compares it as text and any arithmetic must parse it first.
        /// </summary>
        [Column("year")]
        [JsonProperty("year")]
        [MaxLength(6)]
        public string Year
        {
            get
            {
                return this.mYear;
            }
            set
            {
                this.ChkAndSet(ref this.mYear, value);
            }
        }

        /// <summary>
        /// Zycj is a string limited to two characters, with a numeric default of 0.
        /// </summary>
        private string mZycj;
        /// <summary>
        /// The field starts as null in memory. The default of 0 belongs only to the column mapping
        /// and never sets the field.
        /// </summary>
        [Column("ex_zycj")]
        [JsonProperty("ex_zycj")]
        [Default(0)]
        [MaxLength(2)]
        public string Zycj
        {
            get
            {
                return this.mZycj;
            }
            set
            {
                this.ChkAndSet(ref this.mZycj, value);
            }
        }

        private string mDzwjlx;
        /// <summary>
        /// Dzwjlx (10 characters) and DzwjlxName (20 characters) are separate columns. Nothing in
        /// this class keeps one in line with the other when either is set.
        /// </summary>
        [Column("dzwjlx")]
        [JsonProperty("dzwjlx")]
        [MaxLength(10)]
        public string Dzwjlx
        {
            get
            {
                return this.mDzwjlx;
            }
            set
            {
                this.ChkAndSet(ref this.mDzwjlx, value);
            }
        }

        private string mDzwjlxName;
        [Column("dzwjlx_name")]
        [JsonProperty("dzwjlx_name")]
        [MaxLength(20)]
        public string DzwjlxName
        {
            get
            {
                return this.mDzwjlxName;
            }
            set
            {
                this.ChkAndSet(ref this.mDzwjlxName, value);
            }
        }

        private string mZylx;
        /// <summary>
        /// Zylx and ZylxName follow the same 10 and 20 character pattern as Dzwjlx and DzwjlxName,
        /// and are likewise set independently.
        /// </summary>
        [Column("zylx")]
        [JsonProperty("zylx")]
        [MaxLength(10)]
        public string Zylx
        {
            get
            {
                return this.mZylx;
            }
            set
            {
                this.ChkAndSet(ref this.mZylx, value);
            }
        }

        private string mZylxName;
        [Column("zylx_name")]
        [JsonProperty("zylx_name")]
        [MaxLength(20)]
        public string ZylxName
        {
            get
            {
                return this.mZylxName;
            }
            set
            {
                this.ChkAndSet(ref this.mZylxName, value);
            }
        }

        private string mYhlx;
        /// <summary>
        /// Yhlx and Mtgslx are both limited to 10 characters, matching Zylx and Dzwjlx.
        /// </summary>
        [Column("yhlx")]
        [JsonProperty("yhlx")]
        [MaxLength(10)]
        public string Yhlx
        {
            get
            {
                return this.mYhlx;
            }
            set
            {
                this.ChkAndSet(ref this.mYhlx, value);
            }
        }

        private string mMtgslx;
        [Column("mtgslx")]
        [JsonProperty("mtgslx")]
        [MaxLength(10)]
        public string Mtgslx
        {
            get
            {
                return this.mMtgslx;
            }
            set
            {
                this.ChkAndSet(ref this.mMtgslx, value);
            }
        }

        private string mSourceID;
        /// <summary>
        /// SourceID and the three Source properties after it share a 32-character limit and use the
        /// same name for column and JSON key.
        /// </summary>
        [Column("source_id")]
        [JsonProperty("source_id")]
        [MaxLength(32)]
        public string SourceID
        {
            get
            {
                return this.mSourceID;
            }
            set
            {
                this.ChkAndSet(ref this.mSourceID, value);
            }
        }

        private string mSourceApp;
        [Column("source_app")]
        [JsonProperty("source_app")]
        [MaxLength(32)]
        public string SourceApp
        {
            get
            {
                return this.mSourceApp;
            }
            set
            {
                this.ChkAndSet(ref this.mSourceApp, value);
            }
        }

        private string mSourceBatch;
        [Column("source_batch")]
        [JsonProperty("source_batch")]
        [MaxLength(32)]
        public string SourceBatch
        {
            get
            {
                return this.mSourceBatch;
            }
            set
            {
                this.ChkAndSet(ref this.mSourceBatch, value);
            }
        }

        private string mSourceHandler;
        [Column("source_handler")]
        [JsonProperty("source_handler")]
        [MaxLength(32)]
        public string SourceHandler
        {
            get
            {
                return this.mSourceHandler;
            }
            set
            {
                this.ChkAndSet(ref this.mSourceHandler, value);
            }
        }

        private string mOriTreeCode;
        /// <summary>
        /// OriTreeCode, OriTreeName and OriTreePos have limits of 32, 40 and 64 characters in that
        /// order, and each is set on its own.
        /// </summary>
        [Column("ori_tree_code")]
        [JsonProperty("ori_tree_code")]
        [MaxLength(32)]
        public string OriTreeCode
        {
            get
            {
                return this.mOriTreeCode;
            }
            set
            {
                this.ChkAndSet(ref this.mOriTreeCode, value);
            }
        }

        private string mOriTreeName;
        [Column("ori_tree_name")]
        [JsonProperty("ori_tree_name")]
        [MaxLength(40)]
        public string OriTreeName
        {
            get
            {
                return this.mOriTreeName;
            }
            set
            {
                this.ChkAndSet(ref this.mOriTreeName, value);
            }
        }

        private string mOriTreePos;
        [Column("ori_tree_pos")]
        [JsonProperty("ori_tree_pos")]
        [MaxLength(64)]
        public string OriTreePos
        {
            get
            {
                return this.mOriTreePos;
            }
            set
            {
                this.ChkAndSet(ref this.mOriTreePos, value);
            }
        }

        private string mSEduCode;
        /// <summary>
        /// SEduCode allows 40 characters and, like the other text columns, starts as null.
        /// </summary>
        [Column("s_edu_code")]
        [JsonProperty("s_edu_code")]
        [MaxLength(40)]
        public string SEduCode
        {
            get
            {
                return this.mSEduCode;
            }
            set
            {
                this.ChkAndSet(ref this.mSEduCode, value);
            }
        }

        private string mFilePath;
        /// <summary>
        /// From FilePath down to FileEcryType, the file columns carry no MaxLength attribute, so
        /// this class declares no length rule for them.
        /// </summary>
        [Column("file_path")]
        [JsonProperty("file_path")]
        public string FilePath
        {
            get
            {
                return this.mFilePath;
            }
            set
            {
                this.ChkAndSet(ref this.mFilePath, value);
            }
        }

        private string mFileFormat;
        [Column("file_format")]
        [JsonProperty("file_format")]
        public string FileFormat
        {
            get
            {
                return this.mFileFormat;
            }
            set
            {
                this.ChkAndSet(ref this.mFileFormat, value);
            }
        }

        /// <summary>
        /// FileSize is a long, which allows values beyond the int range. It is compared exactly in
        /// IsSame.
        /// </summary>
        private long mFileSize;
        /// <summary>
        /// FileSize starts at 0 and cannot be null, so an unset size and a size of zero look the
        /// same to callers and to IsSame.
        /// </summary>
        [Column("file_size")]
        [JsonProperty("file_size")]
        public long FileSize
        {
            get
            {
                return this.mFileSize;
            }
            set
            {
                this.ChkAndSet(ref this.mFileSize, value);
            }
        }

        private string mFileMd5;
        [Column("file_md5")]
        [JsonProperty("file_md5")]
        public string FileMd5
        {
            get
            {
                return this.mFileMd5;
            }
            set
            {
                this.ChkAndSet(ref this.mFileMd5, value);
            }
        }

        private string mFileEcryType;
        [Column("file_ecry_type")]
        [JsonProperty("file_ecry_type")]
        public string FileEcryType
        {
            get
            {
                return this.mFileEcryType;
            }
            set
            {
                this.ChkAndSet(ref this.mFileEcryType, value);
            }
        }

        private int mPicPreSum;
        /// <summary>
        /// PicPreSum and PicThumbState are plain ints with no Default attribute, and both start at
        /// 0 in memory.
        /// </summary>
        [Column("pic_pre_sum")]
        [JsonProperty("pic_pre_sum")]
        public int PicPreSum
        {
            get
            {
                return this.mPicPreSum;
            }
            set
            {
                this.ChkAndSet(ref this.mPicPreSum, value);
            }
        }

        private int mPicThumbState;
        [Column("pic_thumb_state")]
        [JsonProperty("pic_thumb_state")]
        public int PicThumbState
        {
            get
            {
                return this.mPicThumbState;
            }
            set
            {
                this.ChkAndSet(ref this.mPicThumbState, value);
            }
        }

        private int mState;
        /// <summary>
        /// The property is named State while the column and JSON key are s_state, matching the s_
        /// prefix used by the creator and modifier columns below.
        /// </summary>
        [Column("s_state")]
        [JsonProperty("s_state")]
        public int State
        {
            get
            {
                return this.mState;
            }
            set
            {
                this.ChkAndSet(ref this.mState, value);
            }
        }

        private string mCreator;
        /// <summary>
        /// Creator, CreatorName, Modifier and ModifierName declare no length limit.
        /// </summary>
        [Column("s_creator")]
        [JsonProperty("s_creator")]
        public string Creator
        {
            get
            {
                return this.mCreator;
            }
            set
            {
                this.ChkAndSet(ref this.mCreator, value);
            }
        }

        private string mCreatorName;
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
                this.ChkAndSet(ref this.mCreatorName, value);
            }
        }

        private string mCreateTime;
        /// <summary>
        /// CreateTime is text, so this class never parses or formats it. IsSame compares it
        /// character by character, so two spellings of the same moment count as different.
        /// </summary>
        [Column("s_create_time")]
        [JsonProperty("s_create_time")]
        public string CreateTime
        {
            get
            {
                return this.mCreateTime;
            }
            set
            {
                this.ChkAndSet(ref this.mCreateTime, value);
            }
        }

        private string mModifier;
        [Column("s_modifier")]
        [JsonProperty("s_modifier")]
        public string Modifier
        {
            get
            {
                return this.mModifier;
            }
            set
            {
                this.ChkAndSet(ref this.mModifier, value);
            }
        }

        private string mModifierName;
        [Column("s_modifier_name")]
        [JsonProperty("s_modifier_name")]
        public string ModifierName
        {
            get
            {
                return this.mModifierName;
            }
            set
            {
                this.ChkAndSet(ref this.mModifierName, value);
            }
        }

        /// <summary>
        /// ModifyTime is limited to 32 characters, while CreateTime carries no length limit.
        /// </summary>
        private string mModifyTime;
        [Column("s_modify_time")]
        [JsonProperty("s_modify_time")]
        [MaxLength(32)]
        public string ModifyTime
        {
            get
            {
                return this.mModifyTime;
            }
            set
            {
                this.ChkAndSet(ref this.mModifyTime, value);
            }
        }

        private string mPosDescription;
        /// <summary>
        /// PosDescription allows up to 200 characters, the same limit as TurnPage and Ex1 to Ex5.
        /// </summary>
        [Column("pos_description")]
        [JsonProperty("pos_description")]
        [MaxLength(200)]
        public string PosDescription
        {
            get
            {
                return this.mPosDescription;
            }
            set
            {
                this.ChkAndSet(ref this.mPosDescription, value);
            }
        }

        private int mPageNum;
        /// <summary>
        /// PageNum is a plain int starting at 0 with no Default attribute. It is a separate column
        /// from PageIndex (ori_page_index) and GotoPageIndex (jump_page).
        /// </summary>
        [Column("page_num")]
        [JsonProperty("page_num")]
        public int PageNum
        {
            get
            {
                return this.mPageNum;
            }
            set
            {
                this.ChkAndSet(ref this.mPageNum, value);
            }
        }

        private string mFilePathLocal;
        /// <summary>
        /// FilePathLocal is a separate column from FilePath and FullPath. This class copies and
        /// compares all three but never derives one from another.
        /// </summary>
        [Column("file_path_local")]
        [JsonProperty("file_path_local")]
        public string FilePathLocal
        {
            get
            {
                return this.mFilePathLocal;
            }
            set
            {
                this.ChkAndSet(ref this.mFilePathLocal, value);
            }
        }

        /// <summary>
        /// Defaults to -1 in the database, which falls outside the range of zero-based indexes.
        /// </summary>
        private int mAnnotIndex;
        /// <summary>
        /// The field itself starts at 0, not -1, so a model created with new reads 0 here until a
        /// value is assigned. The -1 lives only in the column mapping.
        /// </summary>
        [Column("annotindex")]
        [JsonProperty("annotindex")]
        [Default(-1)]
        public int AnnotIndex
        {
            get
            {
                return this.mAnnotIndex;
            }
            set
            {
                this.ChkAndSet(ref this.mAnnotIndex, value);
            }
        }

        private string mFullPath;
        /// <summary>
        /// FullPath is limited to 256 characters, while FilePath and FilePathLocal declare no
        /// limit.
        /// </summary>
        [Column("fullpath")]
        [JsonProperty("fullpath")]
        [MaxLength(256)]
        public string FullPath
        {
            get
            {
                return this.mFullPath;
            }
            set
            {
                this.ChkAndSet(ref this.mFullPath, value);
            }
        }

        /// <summary>
        /// LinkType, LinkColor and LinkSort all default to 1 in the database. LinkSort is held as a
        /// string even though its default is given as a number.
        /// </summary>
        private int mLinkType;
        /// <summary>
        /// As with AnnotIndex, the field starts at 0 in memory. The default of 1 here and on
        /// LinkColor and LinkSort applies only through the column mapping.
        /// </summary>
        [Column("ex_linktype")]
        [JsonProperty("ex_linktype")]
        [Default(1)]
        public int LinkType
        {
            get
            {
                return this.mLinkType;
            }
            set
            {
                this.ChkAndSet(ref this.mLinkType, value);
            }
        }

        private int mLinkcolor;
        /// <summary>
        /// The backing field is spelled mLinkcolor with a lower-case c while the property is
        /// LinkColor. Clone and IsSame go through the property, so only this getter and setter
        /// touch the field.
        /// </summary>
        [Column("ex_linkcolor")]
        [JsonProperty("ex_linkcolor")]
        [Default(1)]
        public int LinkColor
        {
            get
            {
                return this.mLinkcolor;
            }
            set
            {
                this.ChkAndSet(ref this.mLinkcolor, value);
            }
        }

        private string mLinkSort;
        /// <summary>
        /// Being a string, LinkSort starts as null rather than as a number. IsSame compares it as
        /// text, so "1" and "01" count as different values.
        /// </summary>
        [Column("ex_linksort")]
        [JsonProperty("ex_linksort")]
        [Default(1)]
        public string LinkSort
        {
            get
            {
                return this.mLinkSort;
            }
            set
            {
                this.ChkAndSet(ref this.mLinkSort, value);
            }
        }

        private int mGallery;
        /// <summary>
        /// Gallery has an explicit Default(0), which matches the value the int field starts with in
        /// memory.
        /// </summary>
        [Column("ex_gallery")]
        [JsonProperty("ex_gallery")]
        [Default(0)]
        public int Gallery
        {
            get
            {
                return this.mGallery;
            }
            set
            {
                this.ChkAndSet(ref this.mGallery, value);
            }
        }

        private string mTurnPage;
        /// <summary>
        /// TurnPage is text of up to 200 characters, and this class does not read any structure
        /// inside it.
        /// </summary>
        [Column("ex_turnpage")]
        [JsonProperty("ex_turnpage")]
        [MaxLength(200)]
        public string TurnPage
        {
            get
            {
                return this.mTurnPage;
            }
            set
            {
                this.ChkAndSet(ref this.mTurnPage, value);
            }
        }

        private string mEx1;
        /// <summary>
        /// Ex1 to Ex5 share one shape: a column and JSON key of the same name, a 200-character
        /// limit and no default.
        /// </summary>
        [Column("ex1")]
        [JsonProperty("ex1")]
        [MaxLength(200)]
        public string Ex1
        {
            get
            {
                return this.mEx1;
            }
            set
            {
                this.ChkAndSet(ref this.mEx1, value);
            }
        }

        private string mEx2;
        [Column("ex2")]
        [JsonProperty("ex2")]
        [MaxLength(200)]
        public string Ex2
        {
            get
            {
                return this.mEx2;
            }
            set
            {
                this.ChkAndSet(ref this.mEx2, value);
            }
        }

        private string mEx3;
        [Column("ex3")]
        [JsonProperty("ex3")]
        [MaxLength(200)]
        public string Ex3
        {
            get
            {
                return this.mEx3;
            }
            set
            {
                this.ChkAndSet(ref this.mEx3, value);
            }
        }

        private string mEx4;
        [Column("ex4")]
        [JsonProperty("ex4")]
        [MaxLength(200)]
        public string Ex4
        {
            get
            {
                return this.mEx4;
            }
            set
            {
                this.ChkAndSet(ref this.mEx4, value);
            }
        }

        private string mEx5;
        [Column("ex5")]
        [JsonProperty("ex5")]
        [MaxLength(200)]
        public string Ex5
        {
            get
            {
                return this.mEx5;
            }
            set
            {
                this.ChkAndSet(ref this.mEx5, value);
            }
        }

        /// <summary>
        /// Zynrlx, ZynrlxName, TransWord, OriWord, OriText, RelationResinfo, MeasureResInfo and
        /// ResGroup default to an empty string in the database, not to null.
        /// </summary>
        private string mZynrlx;
        /// <summary>
        /// The field starts as null even though the column default is an empty string.
        /// </summary>
        [Column("ex_zynrlx")]
        [JsonProperty("ex_zynrlx")]
        [Default("")]
        [MaxLength(10)]
        public string Zynrlx
        {
            get
            {
                // The getter returns the field unchanged, so code reading an unset model sees null
                // here, not "".
                return this.mZynrlx;
            }
            set
            {
                this.ChkAndSet(ref this.mZynrlx, value);
            }
        }

        private string mZynrlxName;
        /// <summary>
        /// ZynrlxName allows 64 characters, while Zynrlx allows 10.
        /// </summary>
        [Column("ex_zynrlx_name")]
        [JsonProperty("ex_zynrlx_name")]
        [Default("")]
        [MaxLength(64)]
        public string ZynrlxName
        {
            get
            {
                return this.mZynrlxName;
            }
            set
            {
                this.ChkAndSet(ref this.mZynrlxName, value);
            }
        }

        /// <summary>
        /// Defaults to the string "0" rather than to an empty string, and is limited to 256
        /// characters.
        /// </summary>
        private string mRelys;
        /// <summary>
        /// The property name is plural while the column and JSON key are the singular ex_rely. Code
        /// that builds queries from the column name has to use ex_rely.
        /// </summary>
        [Column("ex_rely")]
        [JsonProperty("ex_rely")]
        [Default("0")]
        [MaxLength(256)]
        public string Relys
        {
            get
            {
                return this.mRelys;
            }
            set
            {
                this.ChkAndSet(ref this.mRelys, value);
            }
        }

        /// <summary>
        /// GotoPageIndex is held as text, defaults to "0" and is limited to nine characters, so any
        /// numeric use has to parse it.
        /// </summary>
        private string mGotoPageIndex;
        /// <summary>
        /// The column and JSON key are jump_page, not a name built from GotoPageIndex. Because the
        /// value is text, "0" and "00" compare as different in IsSame even though both parse to the
        /// same number.
        /// </summary>
        [Column("jump_page")]
        [JsonProperty("jump_page")]
        [Default("0")]
        [MaxLength(9)]
        public string GotoPageIndex
        {
            get
            {
                return this.mGotoPageIndex;
            }
            set
            {
                this.ChkAndSet(ref this.mGotoPageIndex, value);
            }
        }

        private string mTransWord;
        /// <summary>
        /// TransWord, OriWord and OriText declare no length limit, unlike the Ex columns.
        /// </summary>
        [Column("trans_word")]
        [JsonProperty("trans_word")]
        [Default("")]
        public string TransWord
        {
            get
            {
                return this.mTransWord;
            }
            set
            {
                this.ChkAndSet(ref this.mTransWord, value);
            }
        }

        private string mOriWord;
        /// <summary>
        /// The stored column is named ori_ord while the JSON key is ori_word. The two names are
        /// independent, so changing one has no effect on the other.
        /// </summary>
        [Column("ori_ord")]
        [JsonProperty("ori_word")]
        [Default("")]
        public string OriWord
        {
            get
            {
                return this.mOriWord;
            }
            set
            {
                this.ChkAndSet(ref this.mOriWord, value);
            }
        }

        private string mOriText;
        [Column("ori_text")]
        [JsonProperty("ori_text")]
        [Default("")]
        public string OriText
        {
            get
            {
                return this.mOriText;
            }
            set
            {
                this.ChkAndSet(ref this.mOriText, value);
            }
        }

        private string mRelationResinfo;
        [Column("relation_resinfo")]
        [JsonProperty("relation_resinfo")]
        [Default("")]
        public string RelationResinfo
        {
            get
            {
                return this.mRelationResinfo;
            }
            set
            {
                this.ChkAndSet(ref this.mRelationResinfo, value);
            }
        }

        private string mMeasureResInfo;
        /// <summary>
        /// MeasureResInfo, like RelationResinfo, has an empty-string default and no length limit in
        /// this mapping.
        /// </summary>
        [Column("measure_resinfo")]
        [JsonProperty("measure_resinfo")]
        [Default("")]
        public string MeasureResInfo
        {
            get
            {
                return this.mMeasureResInfo;
            }
            set
            {
                this.ChkAndSet(ref this.mMeasureResInfo, value);
            }
        }

        /// <summary>
        /// The column and JSON key are ori_page_index, while the property is named PageIndex. The
        /// class also has a separate PageNum property.
        /// </summary>
        private int mPageIndex;
        /// <summary>
        /// Unlike PageNum, this column declares Default(0), which matches the int field's starting
        /// value.
        /// </summary>
        [Column("ori_page_index")]
        [JsonProperty("ori_page_index")]
        [Default(0)]
        public int PageIndex
        {
            get
            {
                return this.mPageIndex;
            }
            set
            {
                this.ChkAndSet(ref this.mPageIndex, value);
            }
        }

        /// <summary>
        /// PageFirstResFlag and PageFirstMeasureResFlag are ints that also carry a MaxLength of 2
        /// and a default of 0.
        /// </summary>
        private int mPageFirstResFlag;
        /// <summary>
        /// Nothing in this class restricts the value to two digits, so a flag set to 100 is stored
        /// in the field as is.
        /// </summary>
        [Column("page_first")]
        [JsonProperty("page_first")]
        [MaxLength(2)]
        [Default(0)]
        public int PageFirstResFlag
        {
            get
            {
                return this.mPageFirstResFlag;
            }
            set
            {
                this.ChkAndSet(ref this.mPageFirstResFlag, value);
            }
        }

        private int mPageFirstMeasureResFlag;
        [Column("page_first_measure")]
        [JsonProperty("page_first_measure")]
        [MaxLength(2)]
        [Default(0)]
        public int PageFirstMeasureResFlag
        {
            get
            {
                return this.mPageFirstMeasureResFlag;
            }
            set
            {
                this.ChkAndSet(ref this.mPageFirstMeasureResFlag, value);
            }
        }

        /// <summary>
        /// IntervalTime defaults to 0 in the database.
        /// </summary>
        private double mIntervalTime;
        /// <summary>
        /// IntervalTime is the only double in the class, and its field starts at 0.0 in memory.
        /// </summary>
        [Column("interval_time")]
        [JsonProperty("interval_time")]
        [Default(0)]
        public double IntervalTime
        {
            get
            {
                return this.mIntervalTime;
            }
            set
            {
                this.ChkAndSet(ref this.mIntervalTime, value);
            }
        }

        private string mRes_Group;
        /// <summary>
        /// The backing field mRes_Group keeps an underscore that the property name ResGroup drops.
        /// The column and JSON key are res_group.
        /// </summary>
        [Column("res_group")]
        [JsonProperty("res_group")]
        [Default("")]
        public string ResGroup
        {
            get
            {
                return this.mRes_Group;
            }
            set
            {
                this.ChkAndSet(ref this.mRes_Group, value);
            }
        }

        /// <summary>
        /// LiaisonNum has a JSON key but no Column attribute, unlike the stored properties above.
        /// </summary>
        private int mLiaisonNum;
        /// <summary>
        /// LiaisonNum starts at 0, and Clone still copies it and IsSame still compares it.
        /// </summary>
        [JsonProperty("liaison_num")]
        public int LiaisonNum
        {
            get
            {
                return this.mLiaisonNum;
            }
            set
            {
                this.ChkAndSet(ref this.mLiaisonNum, value);
            }
        }

        /// <summary>
        /// IsSkipRes has neither a Column nor a JsonProperty attribute. Clone and IsSame still
        /// carry it.
        /// </summary>
        private int mIsSkipRes;
        /// <summary>
        /// IsSkipRes is an int rather than a bool. IsSame compares it exactly, so any two distinct
        /// values, such as 1 and 2, make IsSame return false.
        /// </summary>
        public int IsSkipRes
        {
            get { return mIsSkipRes; }
            set { ChkAndSet(ref mIsSkipRes, value); }
        }


        /// <summary>
        /// Res_setting has a JSON key but no Column attribute. Clone and IsSame still include it.
        /// </summary>
        private string mRes_setting;
        [JsonProperty("res_setting")]
        public string Res_setting
        {
            get
            {
                return this.mRes_setting;
            }
            set
            {
                this.ChkAndSet(ref this.mRes_setting, value);
            }
        }

        /// <summary>
        /// 资源是否勾选
        /// </summary>
        private bool mIsChecked = true;
        /// <summary>
        /// Although written in short form, the setter still goes through ChkAndSet like every other
        /// property here. The field starts true, so a new model is checked until something clears
        /// it.
        /// </summary>
        public bool IsChecked
        {
            get { return mIsChecked; }
            set { ChkAndSet(ref this.mIsChecked, value); }

        }

        /// <summary>
        /// Starts as true, so a newly built model, including one made by Clone, reports itself as
        /// changed until something sets this to false.
        /// </summary>
        bool isValueChanaged = true;
        /// <summary>
        /// 资源是否有改变过
        /// </summary>
        public bool IsValueChanaged
        {
            get
            {
                return isValueChanaged;
            }
            set
            {
                // Setting this flag goes through ChkAndSet on its own field, the same path that
                // writes to the data properties take.
                this.ChkAndSet(ref this.isValueChanaged, value);
            }
        }

        /// <summary>
        /// Identity of the resource that ReadingResModelList matches items by.
        /// </summary>
        public string Duuid { get; set; }


        /// <summary>
        /// Builds a copy that shares no mutable state with this instance, since every copied member
        /// is a string, a number or a nullable int. IsChecked and IsValueChanaged are not copied,
        /// so the copy always starts with both set to true, whatever this instance holds. When a
        /// property is added to the class, add it here and in IsSame, or copies will silently drop
        /// it.
        /// </summary>
        public ReadingResModel Clone()
        {
            // The copy is built through the public setters, so ChkAndSet runs for each property on
            // the new object rather than the backing fields being written directly.
            var newModel = new ReadingResModel();
            // ID is copied as is, so the copy carries the same primary key value as its source,
            // including null.
            newModel.ID = this.ID;
            // Duuid is an auto-property, so this assignment writes it directly and does not go
            // through ChkAndSet, unlike every other line here.
            newModel.Duuid = this.Duuid;
            newModel.ResID = this.ResID;
            // TbId and Title are copied even when null, so a copy of a model that lacks them lacks
            // them too.
            newModel.TbId = this.TbId;
            newModel.Keywords = this.Keywords;
            newModel.Resume = this.Resume;
            newModel.Title = this.Title;
            newModel.Year = this.Year;
            newModel.Zycj = this.Zycj;
            newModel.Dzwjlx = this.Dzwjlx;
            newModel.DzwjlxName = this.DzwjlxName;
            newModel.Zylx = this.Zylx;
            newModel.ZylxName = this.ZylxName;
            newModel.Yhlx = this.Yhlx;
            newModel.Mtgslx = this.Mtgslx;
            newModel.SourceID = this.SourceID;
            newModel.SourceApp = this.SourceApp;
            newModel.SourceBatch = this.SourceBatch;
            newModel.SourceHandler = this.SourceHandler;
            newModel.OriTreeCode = this.OriTreeCode;
            newModel.OriTreeName = this.OriTreeName;
            newModel.OriTreePos = this.OriTreePos;
            newModel.SEduCode = this.SEduCode;
            newModel.FilePath = this.FilePath;
            newModel.FileFormat = this.FileFormat;
            // FileSize is copied as a long, with no narrowing, so a size above the int range
            // survives the copy unchanged.
            newModel.FileSize = this.FileSize;
            newModel.FileMd5 = this.FileMd5;
            newModel.FileEcryType = this.FileEcryType;
            newModel.PicPreSum = this.PicPreSum;
            newModel.PicThumbState = this.PicThumbState;
            newModel.State = this.State;
            newModel.Creator = this.Creator;
            newModel.CreatorName = this.CreatorName;
            // CreateTime and ModifyTime are copied as text, so the copy keeps the source's exact
            // format.
            newModel.CreateTime = this.CreateTime;
            newModel.Modifier = this.Modifier;
            newModel.ModifierName = this.ModifierName;
            newModel.ModifyTime = this.ModifyTime;
            newModel.PosDescription = this.PosDescription;
            newModel.PageNum = this.PageNum;
            newModel.FilePathLocal = this.FilePathLocal;
            // AnnotIndex is copied as its current value. For a model never assigned one, that
            // value is 0, not the -1 column default.
            newModel.AnnotIndex = this.AnnotIndex;
            newModel.FullPath = this.FullPath;
            newModel.LinkType = this.LinkType;
            newModel.LinkColor = this.LinkColor;
            newModel.LinkSort = this.LinkSort;
            newModel.Gallery = this.Gallery;
            newModel.TurnPage = this.TurnPage;
            newModel.Ex1 = this.Ex1;
            newModel.Ex2 = this.Ex2;
            newModel.Ex3 = this.Ex3;
            newModel.Ex4 = this.Ex4;
            newModel.Ex5 = this.Ex5;
            newModel.Zynrlx = this.Zynrlx;
            newModel.ZynrlxName = this.ZynrlxName;
            newModel.Relys = this.Relys;
            newModel.GotoPageIndex = this.GotoPageIndex;
            newModel.TransWord = this.TransWord;
            newModel.OriWord = this.OriWord;
            newModel.OriText = this.OriText;
            newModel.RelationResinfo = this.RelationResinfo;
            newModel.MeasureResInfo = this.MeasureResInfo;
            newModel.PageIndex = this.PageIndex;
            newModel.PageFirstResFlag = this.PageFirstResFlag;
            newModel.PageFirstMeasureResFlag = this.PageFirstMeasureResFlag;
            // IntervalTime is copied bit for bit. A source holding NaN therefore yields a copy
            // that IsSame reports as different from its source, because NaN compares unequal to
            // itself.
            newModel.IntervalTime = this.IntervalTime;
            newModel.ResGroup = this.ResGroup;
            // LiaisonNum, IsSkipRes and Res_setting are copied even though none of them has a
            // Column attribute.
            newModel.LiaisonNum = this.LiaisonNum;
            newModel.IsSkipRes = this.IsSkipRes;
            newModel.Res_setting = this.Res_setting;
            // Every stored or serialized property above is listed, in the same order as the
            // declarations and as the checks in IsSame, which makes a missing entry easy to spot.
            return newModel;
        }

        /// <summary>
        /// 判断资源的内容是否一致
        /// 一致则为true
        /// </summary>
        public bool IsSame(ReadingResModel resModel)
        {
            // resModel must not be null: the first comparison reads resModel.ID and would throw a
            // NullReferenceException. ID is an int?, so two nulls compare equal while null against
            // any number compares unequal.
            if (this.ID != resModel.ID)
            { return false; }
            // String comparisons here use ordinal value equality, so case matters and null differs
            // from an empty string. Example: a Title of "" against a Title of null makes IsSame
            // return false.
            if (this.ResID != resModel.ResID)
            { return false; }
            // Worked example: a model compared with its own Clone passes this and every other
            // check, because Clone copies each compared property, unless IntervalTime holds NaN.
            if (this.TbId != resModel.TbId)
            { return false; }
            if (this.Keywords != resModel.Keywords)
            { return false; }
            if (this.Resume != resModel.Resume)
            { return false; }
            if (this.Title != resModel.Title)
            { return false; }
            if (this.Year != resModel.Year)
            { return false; }
            // Zycj is compared as text, so "0" and "00" differ even though the column default is
            // the number 0.
            if (this.Zycj != resModel.Zycj)
            { return false; }
            if (this.Dzwjlx != resModel.Dzwjlx)
            { return false; }
            if (this.DzwjlxName != resModel.DzwjlxName)
            { return false; }
            if (this.Zylx != resModel.Zylx)
            { return false; }
            if (this.ZylxName != resModel.ZylxName)
            { return false; }
            if (this.Yhlx != resModel.Yhlx)
            { return false; }
            if (this.Mtgslx != resModel.Mtgslx)
            { return false; }
            if (this.SourceID != resModel.SourceID)
            { return false; }
            if (this.SourceApp != resModel.SourceApp)
            { return false; }
            if (this.SourceBatch != resModel.SourceBatch)
            { return false; }
            if (this.SourceHandler != resModel.SourceHandler)
            { return false; }
            if (this.OriTreeCode != resModel.OriTreeCode)
            { return false; }
            if (this.OriTreeName != resModel.OriTreeName)
            { return false; }
            if (this.OriTreePos != resModel.OriTreePos)
            { return false; }
            if (this.SEduCode != resModel.SEduCode)
            { return false; }
            if (this.FilePath != resModel.FilePath)
            { return false; }
            if (this.FileFormat != resModel.FileFormat)
            { return false; }
            // FileSize compares as long, so two sizes of 3000000000 match exactly, while 0 and an
            // unset size also match.
            if (this.FileSize != resModel.FileSize)
            { return false; }
            if (this.FileMd5 != resModel.FileMd5)
            { return false; }
            if (this.FileEcryType != resModel.FileEcryType)
            { return false; }
            if (this.PicPreSum != resModel.PicPreSum)
            { return false; }
            if (this.PicThumbState != resModel.PicThumbState)
            { return false; }
            if (this.State != resModel.State)
            { return false; }
            if (this.Creator != resModel.Creator)
            { return false; }
            if (this.CreatorName != resModel.CreatorName)
            { return false; }
            if (this.CreateTime != resModel.CreateTime)
            { return false; }
            if (this.Modifier != resModel.Modifier)
            { return false; }
            if (this.ModifierName != resModel.ModifierName)
            { return false; }
            if (this.ModifyTime != resModel.ModifyTime)
            { return false; }
            if (this.PosDescription != resModel.PosDescription)
            { return false; }
            if (this.PageNum != resModel.PageNum)
            { return false; }
            if (this.FilePathLocal != resModel.FilePathLocal)
            { return false; }
            // A model never assigned AnnotIndex holds 0, so it differs here from one holding -1.
            if (this.AnnotIndex != resModel.AnnotIndex)
            { return false; }
            if (this.FullPath != resModel.FullPath)
            { return false; }
            if (this.LinkType != resModel.LinkType)
            { return false; }
            if (this.LinkColor != resModel.LinkColor)
            { return false; }
            if (this.LinkSort != resModel.LinkSort)
            { return false; }
            if (this.Gallery != resModel.Gallery)
            { return false; }
            if (this.TurnPage != resModel.TurnPage)
            { return false; }
            if (this.Ex1 != resModel.Ex1)
            { return false; }
            if (this.Ex2 != resModel.Ex2)
            { return false; }
            if (this.Ex3 != resModel.Ex3)
            { return false; }
            if (this.Ex4 != resModel.Ex4)
            { return false; }
            if (this.Ex5 != resModel.Ex5)
            { return false; }
            if (this.Zynrlx != resModel.Zynrlx)
            { return false; }
            if (this.ZynrlxName != resModel.ZynrlxName)
            { return false; }
            if (this.Relys != resModel.Relys)
            { return false; }
            if (this.GotoPageIndex != resModel.GotoPageIndex)
            { return false; }
            if (this.TransWord != resModel.TransWord)
            { return false; }
            if (this.OriWord != resModel.OriWord)
            { return false; }
            if (this.OriText != resModel.OriText)
            { return false; }
            if (this.RelationResinfo != resModel.RelationResinfo)
            { return false; }
            if (this.MeasureResInfo != resModel.MeasureResInfo)
            { return false; }
            // PageIndex and the two page-first flags are compared as ints, so any change in them,
            // including 0 to 1, makes the result false.
            if (this.PageIndex != resModel.PageIndex)
            { return false; }
            if (this.PageFirstResFlag != resModel.PageFirstResFlag)
            { return false; }
            if (this.PageFirstMeasureResFlag != resModel.PageFirstMeasureResFlag)
            { return false; }
            // IntervalTime is compared as an exact double. A value that has gone through text and
            // back may differ in its last bits, and NaN is never equal to anything, NaN included.
            if (this.IntervalTime != resModel.IntervalTime)
            { return false; }
            if (this.ResGroup != resModel.ResGroup)
            { return false; }
            // LiaisonNum, IsSkipRes and Res_setting take part in the comparison even though none
            // of them is mapped to a column, so a difference in them counts.
            if (this.LiaisonNum != resModel.LiaisonNum)
            { return false; }
            if (this.IsSkipRes != resModel.IsSkipRes)
            { return false; }
            // Duuid is copied by Clone but has no check here, so models that differ only in Duuid
            // also count as the same.
            if (this.Res_setting != resModel.Res_setting)
            { return false; }
            // IsChecked and IsValueChanaged are not compared, so two models that differ only in
            // those flags count as the same. The checks stop at the first difference, and their
            // order does not change the result.
            return true;
        }
    }

}

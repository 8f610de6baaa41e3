/*
 * Represents one node of a chapter hierarchy that is read from the "chapters" table or from JSON,
 * and is linked to other nodes through ParentChapter and SubChaptersList. Several properties are
 * views over the same two nullable indexes. DBStartIndex, StartIndex, StartIndexpdf and BookPageS
 * all read and write mDBStartIndex, and the four End counterparts share mDBEndIndex; each view has
 * its own rule for null, zero and unparsable input. ChangedParentNodes rebuilds check state from
 * the bottom up by calling ChangeChildNodes on a node and then on each ancestor. Download progress
 * builds up in RecalculateTransferedSize against TotalSize, and keywords move between the
 * ';'-joined Keywords string and five separate slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using SELMELIO.Attributes;
namespace SELMELIO.Models
{
    /// <summary>
    /// Maps one row of the "chapters" table and one JSON node. The setters only store a changed
    /// value and raise no change notification; only SetStartPageNum and SetEndPageNum call
    /// OnPropertyChanged.
    /// </summary>
    [Table("chapters")]
    public class ChaptersModel : BaseModel
    {
        /// <summary>
        /// Primary key text. RefreshID fills it with a 32-character GUID, which matches the
        /// MaxLength(32) on ID.
        /// </summary>
        private string mID;
        private string mTbId;
        private string mName;
        private string mPid;
        private int mLevel;
        private int mIsChapter;
        private string mContent;
        private string mSortNum;
        private string mAnchor;
        private string mChapterNum;
        private string mSectionNum;
        private string mSmallSectionNum;
        private string mStartPageNum;
        private string mEndPageNum;
        /// <summary>
        /// Upward link that ChangedParentNodes follows until it reaches null.
        /// </summary>
        private ChaptersModel mParentChapter;
        /// <summary>
        /// Children of this node. ChangeChildNodes reads Count from it without a null check, so
        /// nodes passed there need a list.
        /// </summary>
        private ChaptersModelList mSubChaptersList;
        private bool mIsExpanded;
        private bool mIsSelected;
        /// <summary>
        /// Three-state check mark. ChangeChildNodes sets it to true, false, or null for a partly
        /// disabled set of children.
        /// </summary>
        private bool? mIsChecked;
        private bool mIsEnabled;
        private int mPageS;
        private int mTransferedPercent;
        /// <summary>
        /// Bytes received so far. RecalculateTransferedSize keeps it between 0 and TotalSize.
        /// </summary>
        private long mTransferedSize;
        private long mTotalSize;
        private string mDownloadPercentInfo;
        private string mKeywords;
        private string mKeyword1;
        private string mKeyword2;
        private string mKeyword3;
        private string mKeyword4;
        private string mKeyword5;
        /// <summary>
        /// Single store behind DBStartIndex, StartIndex, StartIndexpdf and BookPageS. Null means no
        /// start index, and a write through any of those views changes all of them.
        /// </summary>
        private int? mDBStartIndex;
        /// <summary>
        /// Single store behind DBEndIndex, EndIndex, EndIndexpdf and BookPageE. It follows the same
        /// rules as mDBStartIndex.
        /// </summary>
        private int? mDBEndIndex;
        private bool isConReadSec;
        private ReadingResModelList mReadingResourceList;
        private bool isBookNode;
        /// <summary>
        /// PrimaryKey
        /// </summary>
        [MaxLength(32)]
        [Column("id")]
        [PrimaryKey]
        [NotNull]
        [Unique]
        [JsonProperty("id")]
        public string ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mID; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Strings compare by value here, so assigning an equal string keeps the current
                // instance. The same guard appears in every plain setter below.
                if (mID != value)
                {
                    mID = value;
                }
            }
        }

        [NotNull]
        [MaxLength(100)]
        [Column("name")]
        [JsonProperty("name")]
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mName != value)
                {
                    mName = value;
                }
            }
        }

        /// <summary>
        /// 图书ID
        /// </summary>
        [MaxLength(20)]
        [NotNull]
        [JsonProperty("tb_id")]
        [Column("tb_id")]
        public string TbId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mTbId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mTbId != value)
                {
                    mTbId = value;
                }
            }
        }

        /// <summary>
        /// 书签起始位置
        /// </summary>
        [Default(0)]
        [Column("index_s")]
        [MaxLength(9)]
        [JsonIgnore()]
        public int? DBStartIndex
        {
            // Maps to column index_s but is hidden from JSON. JSON reaches the same value through
            // StartIndex (key index_s) and StartIndexpdf (key index_s_pdf).
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mDBStartIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mDBStartIndex != value)
                {
                    mDBStartIndex = value;
                }
            }
        }

        /// <summary>
        /// Text view of mDBStartIndex for JSON key index_s. When the index is null the getter
        /// returns an empty string, because Nullable ToString gives "" when there is no value.
        /// </summary>
        [JsonProperty("index_s")]
        public string StartIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mDBStartIndex.ToString(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Text that is null or not an integer is ignored and keeps the previous index.
                // "42" stores 42, while "abc" leaves an existing 42 in place.
                if (int.TryParse(value, out int result))
                    DBStartIndex = result;
            }
        }

        /// <summary>
        /// 书签终止位置
        /// </summary>
        [JsonIgnore()]
        [Column("index_e")]
        [Default(0)]
        [MaxLength(9)]
        public int? DBEndIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mDBEndIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mDBEndIndex != value)
                {
                    mDBEndIndex = value;
                }
            }
        }

        /// <summary>
        /// Text view of mDBEndIndex for JSON key index_e. It has the same rules as StartIndex: a
        /// null index reads as an empty string, and unparsable text leaves the value unchanged.
        /// </summary>
        [JsonProperty("index_e")]
        public string EndIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mDBEndIndex.ToString(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (int.TryParse(value, out int result))
                    DBEndIndex = result;
            }
        }

        /// <summary>
        /// 父节点ID
        /// </summary>
        [JsonProperty("pid")]
        [MaxLength(32)]
        [Column("pid")]
        public string PId
        {
            // Parent id as stored text. It is kept separately from ParentChapter, and nothing in
            // this class keeps the two in step.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mPid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mPid != value)
                {
                    mPid = value;
                }
            }
        }

        /// <summary>
        /// 节点级别
        /// </summary>
        [JsonProperty("level")]
        [MaxLength(9)]
        [Column("level")]
        public int Level
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mLevel != value)
                {
                    mLevel = value;
                }
            }
        }

        /// <summary>
        /// 是否章
        /// </summary>
        [JsonProperty("is_chapter")]
        [Column("is_chapter")]
        [MaxLength(9)]
        public int IsChapter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mIsChapter; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mIsChapter != value)
                {
                    mIsChapter = value;
                }
            }
        }

        /// <summary>
        /// 内容(摘要）
        /// </summary>
        [JsonProperty("content")]
        [Column("content")]
        public string Content
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mContent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mContent != value)
                {
                    mContent = value;
                }
            }
        }

        /// <summary>
        /// 锚点
        /// </summary>
        [JsonProperty("ex_anchor")]
        [Column("ex_anchor")]
        public string Anchor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mAnchor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mAnchor != value)
                {
                    mAnchor = value;
                }
            }
        }

        /// <summary>
        /// 排序编号(多级节点使用 . 分隔，图书第一章示例： 1.0.0）
        /// </summary>
        [Column("sort_num")]
        [MaxLength(11)]
        [JsonProperty("sort_num")]
        public string SortNum
        {
            // Dotted sort key such as "1.0.0". CSortNum reads and writes through this property.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mSortNum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mSortNum != value)
                {
                    mSortNum = value;
                }
            }
        }

        /// <summary>
        /// 以数字格式，对排序编号的值
        /// </summary>
        [JsonIgnore()]
        public int CSortNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int nRtn = 0;
                // A null SortNum yields 0. Each dotted part is shifted left by three decimal
                // digits, so "1.2.3" goes 1, then 1002, then 1002003.
                if (SortNum != null)
                {
                    string[] strValues = SortNum.Split('.');
                    foreach (string strVal in strValues)
                    {
                        // Parsing stops at the first part that is not an integer. "1..2" yields 1,
                        // because the empty middle part ends the loop. A part of 1000 or more
                        // spills into the position above it, so "1.1000" gives 2000, the same as
                        // "2.0".
                        if (int.TryParse(strVal, out int nVal))
                            nRtn = nRtn * 1000 + nVal;
                        else
                            break;
                    }
                }
                return nRtn;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Zero and negative values are ignored. A positive value is right-padded with
                // zeros to at least three digits and stored without dots, so 5 becomes "500", 12
                // becomes "120", and 1234 stays "1234".
                if (value > 0)
                {
                    string strVal = value.ToString();
                    while (strVal.Length < 3)
                        strVal += "0";
                    SortNum = strVal;
                }
            }
        }

        /// <summary>
        /// 关键词（作为EX_KeyWords 字段的取值, 使用;分割)
        /// </summary>
        [JsonProperty("ex_keywords")]
        [Column("ex_keywords")]
        [MaxLength(200)]
        [Default("")]
        public string Keywords
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mKeywords; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mKeywords != value)
                {
                    mKeywords = value;
                }
            }
        }


        /// <summary>
        /// 书签起始页码(PDF页码）
        /// </summary>
        [JsonProperty("index_s_pdf")]
        [Column("index_s_pdf")]
        [Default(0)]
        [MaxLength(9)]
        public string StartIndexpdf
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Unlike StartIndex, a missing index reads back as null rather than an empty
                // string.
                if (mDBStartIndex == null)
                    return null;
                return mDBStartIndex.ToString();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Unlike StartIndex, unparsable or null text clears the index. Because index_s and
                // index_s_pdf both write mDBStartIndex, whichever key the JSON reader meets later
                // decides the stored value.
                if (int.TryParse(value, out int result))
                    DBStartIndex = result;
                else
                    DBStartIndex = null;
            }
        }

        /// <summary>
        /// 书签终止页码（PDF页码）
        /// </summary>
        [JsonProperty("index_e_pdf")]
        [Column("index_e_pdf")]
        [Default(0)]
        [MaxLength(9)]
        public string EndIndexpdf
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A missing end index reads back as null.
                if (mDBEndIndex == null)
                    return null;
                return mDBEndIndex.ToString();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Unparsable or null text clears the end index. A later index_e or index_e_pdf key
                // overwrites an earlier one.
                if (int.TryParse(value, out int result))
                    DBEndIndex = result;
                else
                    DBEndIndex = null;
            }
        }

        /// <summary>
        ///  关键词1- 使用";"来分开各个关键词
        /// </summary>
        [JsonIgnore()]
        public string Keyword1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mKeyword1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mKeyword1 != value)
                {
                    mKeyword1 = value;
                }
            }
        }

        /// <summary>
        ///  关键词2- 使用";"来分开各个关键词
        /// </summary>
        [JsonIgnore()]
        public string Keyword2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mKeyword2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mKeyword2 != value)
                {
                    mKeyword2 = value;
                }
            }
        }

        /// <summary>
        ///  关键词3- 使用";"来分开各个关键词
        /// </summary>
        [JsonIgnore()]
        public string Keyword3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mKeyword3; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mKeyword3 != value)
                {
                    mKeyword3 = value;
                }
            }
        }

        /// <summary>
        ///  关键词4- 使用";"来分开各个关键词
        /// </summary>
        [JsonIgnore()]
        public string Keyword4
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mKeyword4; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mKeyword4 != value)
                {
                    mKeyword4 = value;
                }
            }
        }

        /// <summary>
        ///  关键词5- 使用";"来分开各个关键词
        /// </summary>
        [JsonIgnore()]
        public string Keyword5
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mKeyword5; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mKeyword5 != value)
                {
                    mKeyword5 = value;
                }
            }
        }

        /// <summary>
        /// 章序号
        /// </summary>
        [JsonIgnore()]
        public string ChapterNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mChapterNum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mChapterNum != value)
                {
                    mChapterNum = value;
                }
            }
        }

        /// <summary>
        /// 节序号
        /// </summary>
        [JsonIgnore()]
        public string SectionNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mSectionNum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mSectionNum != value)
                {
                    mSectionNum = value;
                }
            }
        }

        /// <summary>
        /// 小标题序号
        /// </summary>
        [JsonIgnore()]
        public string SmallSectionNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mSmallSectionNum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mSmallSectionNum != value)
                {
                    mSmallSectionNum = value;
                }
            }
        }

        /// <summary>
        /// 开始页码
        /// </summary>
        [JsonIgnore()]
        public string StartPageNum
        {
            // Plain display text that is unrelated to the index fields. SetStartPageNum is the
            // path that also raises a change notification.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mStartPageNum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mStartPageNum != value)
                {
                    mStartPageNum = value;
                }
            }
        }

        /// <summary>
        /// 结束页码
        /// </summary>
        [JsonIgnore()]
        public string EndPageNum
        {
            // Plain display text. SetEndPageNum is the path that also raises a change
            // notification.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mEndPageNum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mEndPageNum != value)
                {
                    mEndPageNum = value;
                }
            }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        [JsonIgnore()]
        public ChaptersModel ParentChapter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mParentChapter; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mParentChapter != value)
                {
                    mParentChapter = value;
                }
            }
        }

        /// <summary>
        /// 子节点c集合
        /// </summary>
        [JsonIgnore()]
        public ChaptersModelList SubChaptersList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mSubChaptersList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mSubChaptersList != value)
                {
                    mSubChaptersList = value;
                }
            }
        }

        /// <summary>
        /// 标记节点和子节点已展开
        /// </summary>
        [JsonIgnore()]
        public bool IsExpanded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mIsExpanded; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mIsExpanded != value)
                {
                    mIsExpanded = value;
                }
            }
        }

        /// <summary>
        /// 标记节点和选中
        /// </summary>
        [JsonIgnore()]
        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mIsSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                }
            }
        }

        /// <summary>
        /// 标记节点是否选中
        /// </summary>
        [JsonIgnore()]
        public bool? IsChecked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mIsChecked; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mIsChecked != value)
                {
                    mIsChecked = value;
                }
            }
        }

        /// <summary>
        /// Works on the CurrentNode argument rather than on this. The recursive call passes each
        /// child as both the receiver and the argument, so the state of every level is derived from
        /// that level's own list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeChildNodes(ChaptersModel CurrentNode, ref int disableCnt)
        {
            int iCount = 0;
            if (0 > CurrentNode.SubChaptersList.Count)
            {
                foreach (ChaptersModel chapterObj in CurrentNode.SubChaptersList)
                {
                    // Null entries are skipped and not counted. If any are
                    // skipped, iCount never reaches the list count and the state is left
                    // unchanged.
                    if (chapterObj == null)
                        continue;
                    iCount++;
                    // Children are handled before the parent's state is chosen. disableCnt is
                    // passed by reference, so every level shares the same counter variable.
                    chapterObj.ChangeChildNodes(chapterObj, ref disableCnt);
                    if (iCount == CurrentNode.SubChaptersList.Count)
                    {
                        // The state is set once, after the last non-null child. With three
                        // children: a counter of -1 gives true; 1 or 2 gives null (partial); 0 or
                        // 3 gives false.
                        if (1 > disableCnt && -1 == disableCnt)
                        {
                            CurrentNode.IsChecked = true;
                        }
                        else if (0 < disableCnt && CurrentNode.SubChaptersList.Count > disableCnt)
                        {
                            CurrentNode.IsChecked = null;
                        }
                        else
                        {
                            CurrentNode.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the given node first and then every ancestor in turn, from the bottom up, so
        /// each parent sees its children's updated state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangedParentNodes(ChaptersModel CurrentNode)
        {
            // Counter for the node's own subtree. Each ancestor later gets a fresh counter
            // starting at 0, so the ancestor steps do not share counts.
            int iDisableSelfAndChildCounter = 0;
            ChangeChildNodes(CurrentNode, ref iDisableSelfAndChildCounter);
            // The ParentChapter links must end at a root whose parent is null; the loop stops only
            // there.
            while (CurrentNode.ParentChapter != null)
            {
                int iDisableCnt = 0;
                CurrentNode.ParentChapter.ChangeChildNodes(CurrentNode.ParentChapter, ref iDisableCnt);
                CurrentNode = CurrentNode.ParentChapter;
            }
        }


        /// <summary>
        /// 节点开始页码(如果格式转换后是两个值时，BookPageS对象记录第一个值，BookPageE对象记录第二个值）
        /// </summary>
        [JsonIgnore()]
        public int BookPageS
        {
            // Integer view of mDBStartIndex. A null index reads as 0.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (mDBStartIndex == null)
                    return 0;
                return (int)mDBStartIndex;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Zero and negative values are stored as null, so setting 0 and then reading gives
                // 0 again. Setting 7 stores 7, which StartIndex then reads as "7".
                var tmpValue = (value > 0) ? value : (int?)null;
                if (mDBStartIndex != tmpValue)
                {
                    mDBStartIndex = tmpValue;
                }
            }
        }

        /// <summary>
        /// 节点终止页码(如果格式转换后是两个值时，BookPageS对象记录第一个值，BookPageE对象记录第二个值）
        /// </summary>
        [JsonIgnore()]
        public int BookPageE
        {
            // Integer view of mDBEndIndex. A null index reads as 0.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (mDBEndIndex == null)
                    return 0;
                return (int)mDBEndIndex;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Zero and negative end values are stored as null. For example, -3 clears the end
                // index, and BookPageE then returns 0.
                var tmpValue = (value > 0) ? value : (int?)null;
                if (mDBEndIndex != tmpValue)
                {
                    mDBEndIndex = tmpValue;
                }
            }
        }

        /// <summary>
        /// 起始的媒体编号
        /// </summary>
        [JsonIgnore()]
        public int PageS
        {
            // Independent of BookPageS and the index fields. It has its own backing field and is
            // not stored or serialized.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mPageS; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mPageS != value)
                {
                    mPageS = value;
                }
            }
        }

        /// <summary>
        /// 传输进度
        /// </summary>
        [JsonIgnore()]
        public int TransferedPercent
        {
            // Whole-number percentage set by RecalculateTransferedSize from TransferedSize and
            // TotalSize.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mTransferedPercent; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mTransferedPercent != value)
                {
                    mTransferedPercent = value;
                }
            }
        }

        /// <summary>
        /// 下载小节进度详情
        /// </summary>
        [JsonIgnore()]
        public string DownLoadPercentInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mDownloadPercentInfo; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mDownloadPercentInfo != value)
                {
                    mDownloadPercentInfo = value;
                }
            }
        }

        /// <summary>
        /// 传输大小
        /// </summary>
        [JsonIgnore()]
        public long TransferedSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mTransferedSize; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mTransferedSize != value)
                {
                    mTransferedSize = value;
                }
            }
        }

        #region 扩展属性
        /// <summary>
        /// 标记节点是否有效
        /// </summary>
        [JsonIgnore()]
        public bool IsEnabled
        {
            // Plain flag with no link to the check-state logic in ChangeChildNodes.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mIsEnabled; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mIsEnabled != value)
                {
                    mIsEnabled = value;
                }
            }
        }

        /// <summary>
        /// 学考版使用，为true时标记模块为已阅读章节，为false时标记模块为其他章节
        /// </summary>
        [Column("is_conRead_Sec")]
        [Default(false)]
        [JsonIgnore()]
        public bool IsConReadSec
        {
            // Stored in column is_conRead_Sec but kept out of JSON.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return isConReadSec; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isConReadSec != value)
                {
                    isConReadSec = value;
                }
            }
        }

        /// <summary>
        /// 资源文件大小(J2ME需要此属性）
        /// </summary>
        [Default(0)]
        [JsonProperty("res_size")]
        [Column("res_size")]
        [MaxLength(100)]
        public long TotalSize
        {
            // Download size taken from JSON key res_size and column res_size. A value of 0 makes
            // RecalculateTransferedSize report 0 percent.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mTotalSize; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mTotalSize != value)
                {
                    mTotalSize = value;
                }
            }
        }

        /// <summary>
        /// 当前小节下各资源文件的相关信息列表
        /// </summary>
        [JsonIgnore()]
        public ReadingResModelList ChapterReadingResourceList
        {
            // Per-node list of resource records. It is not serialized, and Clone shares the list
            // instead of copying it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return mReadingResourceList; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mReadingResourceList != value)
                {
                    mReadingResourceList = value;
                }
            }
        }

        #endregion
        public bool IsBookNode
        {
            // Plain flag that is not mapped to a column or tagged for JSON.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            { return isBookNode; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isBookNode != value)
                {
                    isBookNode = value;
                }
            }
        }

        ///重新赋值唯一标识
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshID()
        {
            // Format "N" gives 32 hex digits with no hyphens, which fits the ID column's
            // 32-character limit.
            ID = Guid.NewGuid().ToString("N");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStartPageNum(string strValue, bool bCheckEmpty)
        {
            // When bCheckEmpty is true, null and empty values are ignored. When it is false, any
            // value is stored, null included.
            if (!bCheckEmpty || !string.IsNullOrEmpty(strValue))
            {
                StartPageNum = strValue;
                // Raised even when the setter found the same value and stored nothing, so bindings
                // refresh on every accepted call.
                OnPropertyChanged("StartPageNum");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEndPageNum(string strValue, bool bCheckEmpty)
        {
            if (!bCheckEmpty || !string.IsNullOrEmpty(strValue))
            {
                EndPageNum = strValue;
                // Like SetStartPageNum, this notifies after every accepted call, whether or not
                // the stored text changed.
                OnPropertyChanged("EndPageNum");
            }
        }

        /// <summary>
        /// 创建当前 SELMELIO.Models.ChaptersModel 实例的浅表副本
        /// </summary>
        /// <returns>作为 SELMELIO.Models.ChaptersModel 实例的克隆</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Clone()
        {
            // Reference members such as ParentChapter, SubChaptersList and
            // ChapterReadingResourceList still point to the same objects as the source. Changing a
            // child through the copy therefore changes it for the original too.
            return MemberwiseClone();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecalculateTransferedSize(long subTransferedSize, string fileName = "")
        {
            // Adds only while below the total, so once the node is full, further chunks are
            // dropped. With TotalSize 1000 and TransferedSize 900, adding 300 gives 1200, which
            // the next step clamps to 1000.
            if (TransferedSize < TotalSize)
            {
                TransferedSize += subTransferedSize;
            }
            // Clamping keeps the percent at or below 100.
            if (TransferedSize > TotalSize)
            {
                TransferedSize = TotalSize;
            }

            // A zero total would divide by zero, so the percent is forced to 0 and the size is
            // left as it is.
            if (this.TotalSize == 0)
            {
                this.TransferedPercent = 0;
            }
            else
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // neighbor. 250 of 1000 gives 25, 1 of 3 gives 33, and 1 of 8 gives 12.
                this.TransferedPercent = Convert.ToInt32(this.TransferedSize * 1.0d / this.TotalSize * 100);
            }

            // A negative chunk can push the size below zero, so it is raised back to 0. The
            // percent already computed from the negative size is floored the same way.
            if (TransferedSize <= 0)
                TransferedSize = 0;
            if (TransferedPercent <= 0)
                TransferedPercent = 0;
        }

        /// <summary>
        /// 将Keyword1-5 此5个属性拆分并赋值到Keywords
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MergeKeywords()
        {
            // Builds the text as UTF-8 bytes in memory and decodes it once at the end.
            MemoryStream m = new MemoryStream();
            if (!String.IsNullOrEmpty(Keyword1))
            {
                m.Write(UTF8Encoding.UTF8.GetBytes(Keyword1), 0, UTF8Encoding.UTF8.GetBytes(Keyword1).Length);
            }
            // The separator is written whether or not a slot is empty, so the result always has
            // four ';'. Keyword1 "a" and Keyword3 "c" give "a;;c;;".
            m.Write(UTF8Encoding.UTF8.GetBytes(";"), 0, UTF8Encoding.UTF8.GetBytes(";").Length);
            if (!String.IsNullOrEmpty(Keyword2))
            {
                m.Write(UTF8Encoding.UTF8.GetBytes(Keyword2), 0, UTF8Encoding.UTF8.GetBytes(Keyword2).Length);
            }
            m.Write(UTF8Encoding.UTF8.GetBytes(";"), 0, UTF8Encoding.UTF8.GetBytes(";").Length);
            if (!String.IsNullOrEmpty(Keyword3))
            {
                m.Write(UTF8Encoding.UTF8.GetBytes(Keyword3), 0, UTF8Encoding.UTF8.GetBytes(Keyword3).Length);
            }
            m.Write(UTF8Encoding.UTF8.GetBytes(";"), 0, UTF8Encoding.UTF8.GetBytes(";").Length);
            if (!String.IsNullOrEmpty(Keyword4))
            {
                m.Write(UTF8Encoding.UTF8.GetBytes(Keyword4), 0, UTF8Encoding.UTF8.GetBytes(Keyword4).Length);
            }
            m.Write(UTF8Encoding.UTF8.GetBytes(";"), 0, UTF8Encoding.UTF8.GetBytes(";").Length);
            if (!String.IsNullOrEmpty(Keyword5))
            {
                m.Write(UTF8Encoding.UTF8.GetBytes(Keyword5), 0, UTF8Encoding.UTF8.GetBytes(Keyword5).Length);
            }

            // Decoding the same UTF-8 bytes that were written gives back the concatenated slot
            // texts unchanged.
            Keywords = UTF8Encoding.UTF8.GetString(m.ToArray());
        }

        /// <summary>
        /// 将Keywords 属性拆分并赋值到Keyword1-5 此5个属性
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SpliteKeywords()
        {
            // Null or empty Keywords leaves all five slots as they were.
            if (!String.IsNullOrEmpty(Keywords))
            {
                Keywords = SELMELIO.Utilities.Utility.Replace(Keywords, ";", ";");
                // Empty parts are kept, so "a;;c" fills Keyword1 "a", Keyword2 "" and Keyword3
                // "c".
                String[] strValues = Keywords.Split(new char[] { ';' });
                List<String> values = new List<string>();
                for (int i = 0; i < strValues.Length; i++)
                {
                    values.Add(strValues[i]);
                }
                // Only the first five parts are used, and any extra ones are dropped. Slots beyond
                // the part count keep their old values, so "a;b" sets Keyword1 and Keyword2 and
                // leaves Keyword3 through Keyword5 untouched.
                if (values.Count >= 1) { Keyword1 = values[0]; }
                if (values.Count >= 2) { Keyword2 = values[1]; }
                if (values.Count >= 3) { Keyword3 = values[2]; }
                if (values.Count >= 4) { Keyword4 = values[3]; }
                if (values.Count >= 5) { Keyword5 = values[4]; }
            }
        }
    }
}

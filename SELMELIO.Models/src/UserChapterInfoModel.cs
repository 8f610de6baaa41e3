namespace SELMELIO.Models
{
    using SELMELIO.Attributes;

    /// <summary>
    /// 最近处理的章节接口表数据库字段
    /// </summary>
    [Table("user_select_chapterinfo")]
    public class UserChapterInfoModel
    {
        /// <summary>
        /// 章节id
        /// </summary>
        [Column("chapterid")]
        public string ChapterId
        {
            // No property in this table is marked PrimaryKey or NotNull, unlike the other user
            // tables.
            get;set;
        }

        /// <summary>
        /// 章节名称
        /// </summary>
        [Column("chapterName")]
        public string ChapterName
        {
            get;set;
        }

        /// <summary>
        /// 教材id
        /// </summary>
        [Column("bookid")]
        public string BookId
        {
            get;set;
        }

        /// <summary>
        /// 教材名称
        /// </summary>
        [Column("bookname")]
        public string BookName
        {
            get;set;
        }

        /// <summary>
        /// 登录者id
        /// </summary>
        [Column("userid")]
        public string UserId
        {
            get;set;
        }

        /// <summary>
        /// 选择方式 
        /// </summary>
        [Column("typeflg")]
        public string TypeFlg
        {
            get;set;
        }

        /// <summary>
        /// Which remembered position this is, in the user's chapter file (not a column).
        /// </summary>
        public SELMELIO.Enums.UserSelectChapterType ChapterType { get; set; }

        /// <summary>
        /// 教材名字、id拼接的列表
        /// </summary>
        [Column("booklist")]
        public string BookIdNameJson
        {
            // Holds book ids and names combined in one string; this class never parses it, so
            // callers must build and read that format themselves.
            get;set;
        }
    }
}

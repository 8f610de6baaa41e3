namespace SELMELIO.ZalreMex.Paramter
{
    /// <summary>
    /// Parameters for creating a resource on a page. The RightPage* fields describe the second page
    /// of a two-page spread and duplicate the left-page fields one for one.
    /// </summary>
    public class CreateNewResParamter
    {
        private string m_BookID;//教材ID
        private string m_BookName;//教材名称
        private string m_ChapterID;//章节ID
        private string m_ChapterName;//章节名称
        private string m_Keywords;//关键字
        /// <summary>
        /// Page numbers are plain ints with no range check here; an unset RightPageNum reads as 0.
        /// </summary>
        private int m_PageNum;//页码
        private string m_OriTreePos;//id在原教材中位置
        private string m_RightPageChapterID;//右页章节ID
        private string m_RightPageChapterName;//右页章节名称
        private string m_RightPageKeywords;//右页关键字
        private int m_RightPageNum;//右页页码
        private string m_RightPageOriTreePos;//右页id在原教材中位置
        public string BookID
        {
            get { return m_BookID; }
            set { m_BookID = value; }
        }

        public string BookName
        {
            get { return m_BookName; }
            set { m_BookName = value; }
        }

        public string ChapterID
        {
            get { return m_ChapterID; }
            set { m_ChapterID = value; }
        }

        public string ChapterName
        {
            get { return m_ChapterName; }
            set { m_ChapterName = value; }
        }

        public string Keywords
        {
            get { return m_Keywords; }
            set { m_Keywords = value; }
        }

        public int PageNum
        {
            get { return m_PageNum; }
            set { m_PageNum = value; }
        }

        public string OriTreePos
        {
            get { return m_OriTreePos; }
            set { m_OriTreePos = value; }
        }

        public string RightPageChapterID
        {
            get { return m_RightPageChapterID; }
            set { m_RightPageChapterID = value; }
        }

        public string RightPageChapterName
        {
            get { return m_RightPageChapterName; }
            set { m_RightPageChapterName = value; }
        }

        public string RightPageKeywords
        {
            get { return m_RightPageKeywords; }
            set { m_RightPageKeywords = value; }
        }

        public int RightPageNum
        {
            get { return m_RightPageNum; }
            set { m_RightPageNum = value; }
        }

        public string RightPageOriTreePos
        {
            get { return m_RightPageOriTreePos; }
            set { m_RightPageOriTreePos = value; }
        }
    
        // What the reader's new-resource windows (lantevan.sdk.reader's CreateNewRes, CreateNewResViewModel) read:
        // the caller's mode and what the window shows and starts with.

        /// <summary>Called from a homework or courseware module: the short format list is offered.</summary>
        public bool WorkCallFlg { get; set; }

        /// <summary>Whether the book and chapter pickers are shown (off when the resource belongs to no chapter).</summary>
        public bool ShowChapter { get; set; } = true;

        /// <summary>Whether sharing to the school and groups is offered.</summary>
        public bool IsShowShare { get; set; } = true;

        /// <summary>Whether the resource type starts unselected, for the user to pick.</summary>
        public bool ShowZyLX { get; set; }

        /// <summary>Whether the teaching-design type ("01") is offered.</summary>
        public bool ShowJxsj { get; set; }

        /// <summary>The only file extensions allowed (with their dot); null or empty for the default list.</summary>
        public System.Collections.Generic.List<string> LstResFormat { get; set; }

        /// <summary>A file chosen before the window opens.</summary>
        public string SelectFilePath { get; set; }

        /// <summary>The title the window starts with.</summary>
        public string Title { get; set; }

        /// <summary>A thumbnail to upload with the resource.</summary>
        public string ThumbFile { get; set; }

        /// <summary>The resource type (id) the window starts with.</summary>
        public string InitZyLx { get; set; }

        /// <summary>The file format (id) the window starts with.</summary>
        public string InitZyFormat { get; set; }
    }
}

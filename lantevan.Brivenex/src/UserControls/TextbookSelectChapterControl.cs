using lantevan.Brivenex.Models;

namespace lantevan.Brivenex.UserControls
{
    /// <summary>
    /// 章节筛选: the chapter picker of the courseware lists, which can also be cleared (a new user
    /// starts with no chapter).
    /// </summary>
    public class TextbookSelectChapterControl : TextbookSelectChapterButton
    {
        public void ClearChapter()
        {
            Info = new ChaptersInfo();
        }
    }
}

/*
 * Pairs a chapter ID with a chapter name as plain string properties that start empty rather than
 * null and raise no change events.
 */
namespace SELMELIO.Models
{
    public class ChapterInfoModel
    {
        private string sChapterID = "";
        private string sChapterName = "";

        public string ChapterID
        {
            get { return sChapterID; }
            set { sChapterID = value; }
        }

        public string ChapterName
        {
            get { return sChapterName; }
            set { sChapterName = value; }
        }
    }
}

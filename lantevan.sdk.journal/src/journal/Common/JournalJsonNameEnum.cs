/*
 * Copies the journal JSON file names from Constant into public static fields, which the static
 * constructor fills before any of them is first read.
 */
namespace lantevan.sdk.journal.Common
{
    /// <summary>
    /// 期刊json文件名称和接口中数据统一
    /// </summary>
    public class JournalJsonNameEnum
    {
        public static string JournalJsonName;

        public static string JournalResourceJsonName;

        public static string JournalChapterJsonName;

        public static string JournalListJsonName;

        public static string JournalVersionJsonName;

        /// <summary>
        /// The fields are not readonly, so code elsewhere can still overwrite these values after
        /// this runs.
        /// </summary>
        static JournalJsonNameEnum()
        {
            JournalJsonName = Constant.Json_Journal;
            JournalResourceJsonName = Constant.Json_JournalResource;
            JournalChapterJsonName = Constant.Json_JournalChapter;
            JournalListJsonName = Constant.Json_JournalList;
            JournalVersionJsonName = Constant.Json_JournalVersion;
        }
    }
}

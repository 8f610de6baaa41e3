/*
 * Maps a book id to the folder where its comment cards are saved. Each of the three named subjects
 * has its own fixed folder, and every other book gets a folder under its own resource path.
 */
using System;
using System.Linq;

using SELMELIO.Models;
using SELMELIO.Utilities;

namespace lantevan.sdk.utility.Common
{
    public class LessonParameters
    {
        /// <summary>
        /// 点评卡保存的文件路径，只针对语数英，其他科目使用：Resource\bookId\ctCommentCards
        /// </summary>
        public static string CommentCardSaveFolder(string bookId)
        {
            string folder;
            // The checks run in order and match substrings, so an id containing both "chinesebook"
            // and "mathbook" goes to the Chinese folder.
            if (bookId.Contains("chinesebook"))
            {
                folder = "languageCommentCards";
            }
            else if (bookId.Contains("mathbook"))
            {
                folder = "mathCommentCards";
            }
            else if (bookId.Contains("englishbook"))
            {
                folder = "englishCommentCards";
            }
            else
            {
                //每本书里边放一个点评卡
                folder = $"Resource/{bookId}/ctCommentCards";
            }
            return folder;
        }
    }
}

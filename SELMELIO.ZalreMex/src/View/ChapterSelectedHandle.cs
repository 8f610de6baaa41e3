/*
 * Callback that takes a book id string and a list of chapter ID strings.
 */
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.View
{
    public delegate void ChapterSelectedHandle(string strBookId, List<string> chapterIDs);
}

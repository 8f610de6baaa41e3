/*
 * Declares a delegate, not an EventArgs class, taking a book id and a chapter id list.
 */
using System.Collections.Generic;

namespace lantevan.sdk.reader.View
{
    public delegate void ChapterSelectedHandle(string strBookId, List<string> chapterIDs);
}

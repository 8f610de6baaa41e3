using System.Windows;
using SELMELIO.Enums;

namespace lantevan.sdk.utility.View
{
    // The callbacks of IBaseTextBookBase, in the forms the reader (lantevan.sdk.reader's
    // BaseBookReader) calls them.

    public delegate void StartClass(string bookId, string chapterId, string chapterName);

    public delegate void NavigateToMenue(MainMenuEnums menuIndex);

    public delegate void ExitReaderSyncData(string bookid);

    public delegate void ExitReaderSaveAnswerData(string bookid, bool fdfFlg);

    public delegate void SortMyTextBook();

    /// <summary>
    /// openTime is passed as a string, and its format is chosen by the caller.
    /// </summary>
    public delegate void UpdateMyTextBookOpenTime(string bookid, string openTime);

    public delegate void SetOwnerVisibility(Visibility state);

    /// <summary>
    /// result tells whether the book opened, and msg goes with that outcome for the given bookid.
    /// </summary>
    public delegate void NotifyOpenBookReuslt(bool result, string bookid, string msg);
}

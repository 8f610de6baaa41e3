/*
 * A delegate taking a resource id, note file, content and title, and returning a bool.
 */
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View
{
    public delegate bool SaveNoteData(string resid, string strNoteFile, string strContent,string title);
}

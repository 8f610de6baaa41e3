/*
 * A delegate taking a book id and its open time, both as strings.
 */
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View.Textbook
{
    public delegate void UpdateMyTextBookOpenTime(string bookid, string openTime);
}

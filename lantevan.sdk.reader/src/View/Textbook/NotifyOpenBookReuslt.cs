/*
 * A delegate reporting an open-result flag, the book id, and a message string.
 */
namespace lantevan.sdk.reader.View.Textbook
{
    public delegate void NotifyOpenBookReuslt(bool result, string bookid, string msg);
}

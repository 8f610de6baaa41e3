/*
 * A delegate taking a note id, a page number, and float left and top coordinates.
 */
namespace lantevan.sdk.reader.View
{
    public delegate void OpenNote(string id, int nPageNum, float left, float top);
}

/*
 * A void delegate taking a page index, unlike GotoPage, which takes a page number.
 */
namespace lantevan.sdk.reader.View
{
    public delegate void TurnPage(int nPageIndex);
}

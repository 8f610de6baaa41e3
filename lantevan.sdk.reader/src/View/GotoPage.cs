/*
 * A void delegate that carries a target page number as an int.
 */
namespace lantevan.sdk.reader.View
{
    public delegate void GotoPage(int nPageNum);
}

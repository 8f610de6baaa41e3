/*
 * A delegate taking an int whose parameter is named PageNum rather than an index.
 */
namespace lantevan.sdk.reader.View.UserControls
{
    public delegate void PageIndexChannged(int PageNum);
}

/*
 * A mutable struct pairing a page number with a page index; both default to zero.
 */
namespace lantevan.sdk.reader.TextbookUtils
{
    public struct TextbookPageInfo
    {
        public int PageNum;
        public int PageIndex;
    }
}

/*
 * A void delegate carrying a single bool flag to its handlers.
 */
namespace lantevan.sdk.reader.ViewModel
{
    public delegate void NotifyReset(bool bFlg);
}

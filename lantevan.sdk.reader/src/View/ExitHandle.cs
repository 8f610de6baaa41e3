/*
 * A void delegate with a single flag for closing the inner window.
 */
namespace lantevan.sdk.reader.View
{
    public delegate void ExitHandle(bool bCloseInnerWin);
}

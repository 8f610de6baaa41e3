/*
 * A void delegate taking a resource id and a second string named zynrlx.
 */
namespace lantevan.sdk.reader.ViewModel
{
    public delegate void UploadData(string resid, string zynrlx);
}

/*
 * Callback that takes a file URL string and a long size value, returning nothing.
 */
namespace SELMELIO.ZalreMex.Common
{
    public delegate void TransportFileHandler(string fileUrl, long size);
}

/*
 * Callback that takes a tbid string and a file path string, returning nothing.
 */
namespace SELMELIO.ZalreMex.Transfer
{
    public delegate void RefreshThumb(string tbid, string strFilePath);
}

/*
 * Parameterless callback with no return value, so invoking it passes no data.
 */
namespace SELMELIO.ZalreMex.Transfer
{
    public delegate void DownloadTbFinished();
}

/*
 * Callback signature that receives one save path string and returns nothing.
 */
namespace SELMELIO.ZalreMex.Common
{
    public delegate void DownLoadFinish(string savePath);
}

/*
 * Callback that takes one bool flag named bFlg and returns nothing.
 */
namespace SELMELIO.ZalreMex.ViewModel
{
    public delegate void NotifyReset(bool bFlg);
}

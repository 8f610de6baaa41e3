/*
 * Callback that takes one bool flag named bCloseInnerWin and returns nothing.
 */
namespace SELMELIO.ZalreMex.View
{
    public delegate void ExitHandle(bool bCloseInnerWin);
}

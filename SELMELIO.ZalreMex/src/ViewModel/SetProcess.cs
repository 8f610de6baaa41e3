/*
 * Callback that takes a single int value named nValue and returns nothing.
 */
namespace SELMELIO.ZalreMex.ViewModel
{
    public delegate void SetProcess(int nValue);
}

/*
 * Callback that takes a single int page index and returns nothing.
 */
namespace SELMELIO.ZalreMex.View
{
    public delegate void TurnPage(int nPageIndex);
}

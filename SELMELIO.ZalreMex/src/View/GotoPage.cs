/*
 * Callback that takes a single int page number and returns nothing.
 */
namespace SELMELIO.ZalreMex.View
{
    public delegate void GotoPage(int nPageNum);
}

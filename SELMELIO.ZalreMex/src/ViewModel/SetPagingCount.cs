/*
 * Callback that takes a total page count and a current page number, both int.
 */
namespace SELMELIO.ZalreMex.ViewModel
{
    public delegate void SetPagingCount(int totlePages, int curPageNum);
}

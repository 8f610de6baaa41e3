/*
 * Callback that takes an int page number plus float left and top values.
 */
namespace SELMELIO.ZalreMex.View
{
    public delegate void OpenNote(int nPageNum, float left, float top);
}

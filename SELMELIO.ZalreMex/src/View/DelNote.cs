/*
 * Callback that takes an int page number and a string id, returning nothing.
 */
namespace SELMELIO.ZalreMex.View
{
    public delegate void DelNote(int nPageNum, string id);
}

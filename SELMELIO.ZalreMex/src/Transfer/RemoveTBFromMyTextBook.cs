/*
 * Callback that takes a single string identifier named strTbid and returns nothing.
 */
namespace SELMELIO.ZalreMex.Transfer
{
    public delegate void RemoveTBFromMyTextBook(string strTbid);
}

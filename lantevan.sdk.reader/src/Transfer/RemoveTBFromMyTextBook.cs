/*
 * A void delegate that takes the TransferTextbookModel to be removed.
 */
namespace lantevan.sdk.reader.Transfer
{
    public delegate void RemoveTBFromMyTextBook(SELMELIO.Models.TransferTextbookModel bookModel);
}

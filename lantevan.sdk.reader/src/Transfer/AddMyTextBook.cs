/*
 * A void delegate that takes one TransferTextbookModel to add.
 */
namespace lantevan.sdk.reader.Transfer
{
    public delegate void AddMyTextBook(SELMELIO.Models.TransferTextbookModel transmodel);
}

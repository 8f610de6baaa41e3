using SELMELIO.Models;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Tells the front end that a book joined my textbooks (its download started).
    /// </summary>
    public delegate void AddMyTextBook(TransferTextbookModel transmodel);
}

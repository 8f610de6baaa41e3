using SELMELIO.Models;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Asks the front end to take the book out of my textbooks; it runs deleteFiles to remove the book's files.
    /// </summary>
    public delegate void RemoveTBFromMyTextBook(TransferTextbookModel bookModel, System.Action deleteFiles);
}

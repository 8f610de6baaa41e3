using SELMELIO.Models;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Gives the front end the file of a book's cover.
    /// </summary>
    public delegate void RefreshThumb(TransferTextbookModel bookModel, string strFilePath);
}

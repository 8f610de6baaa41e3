/*
 * A delegate that takes a transfer textbook model plus a file path string.
 */
namespace lantevan.sdk.reader.Transfer
{
    public delegate void RefreshThumb(SELMELIO.Models.TransferTextbookModel bookModel, string strFilePath);
}

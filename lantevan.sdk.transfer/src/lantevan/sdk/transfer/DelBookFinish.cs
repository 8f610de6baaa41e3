using SELMELIO.Models;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Tells the front end that a deleted book's files are gone.
    /// </summary>
    public delegate void DelBookFinish(TransferTextbookModel tbModel);
}

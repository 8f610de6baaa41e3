/*
 * Callback that receives one TransferTextbookModel instance and returns nothing.
 */
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.ViewModel
{
    public delegate void DelBookFinish(TransferTextbookModel tbModel);
}

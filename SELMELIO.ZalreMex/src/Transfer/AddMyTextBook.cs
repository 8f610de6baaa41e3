/*
 * Callback that receives one TransferTextbookModel instance and has no return value.
 */
using SELMELIO.Models;
namespace SELMELIO.ZalreMex.Transfer
{
    public delegate void AddMyTextBook(TransferTextbookModel transmodel);
}

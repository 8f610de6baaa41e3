/*
 * Callback that receives one TextbookModel instance and returns nothing.
 */
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.ViewModel
{
    public delegate void AddData(TextbookModel model);
}

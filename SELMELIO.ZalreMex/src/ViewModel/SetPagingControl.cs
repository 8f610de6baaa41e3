/*
 * Parameterless callback with no return value, so invoking it passes no data.
 */
namespace SELMELIO.ZalreMex.ViewModel
{
    public delegate void SetPagingControl();
}

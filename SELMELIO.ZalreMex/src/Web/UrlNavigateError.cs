/*
 * Callback that takes one bool named loaded and returns nothing.
 */
namespace SELMELIO.ZalreMex.Web
{
    public delegate void UrlNavigateError(bool loaded);
}

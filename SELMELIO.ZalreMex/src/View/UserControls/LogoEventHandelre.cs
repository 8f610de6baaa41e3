/*
 * Parameterless callback with no return value, so invoking it passes no data.
 */
namespace SELMELIO.ZalreMex.View.UserControls
{
    public delegate void LogoEventHandelre();
}

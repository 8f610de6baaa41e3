/*
 * Callback that takes a single int value named nValue and returns nothing.
 */
namespace SELMELIO.ZalreMex.PackPorts
{
    public delegate void SetProcessValue(int nValue);
}

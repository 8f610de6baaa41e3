/*
 * Callback that receives one MainMenuEnums value named menuIndex and returns nothing.
 */
using SELMELIO.Enums;

namespace SELMELIO.ZalreMex
{
    public delegate void LoginFinish(MainMenuEnums menuIndex);
}

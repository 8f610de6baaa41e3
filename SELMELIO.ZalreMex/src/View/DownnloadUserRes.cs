/*
 * Callback that receives one UserResourceModel instance named downloadUserRes and returns nothing.
 */
using SELMELIO.Models;
namespace SELMELIO.ZalreMex.View
{
    public delegate void DownnloadUserRes(UserResourceModel downloadUserRes);
}

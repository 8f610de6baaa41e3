/*
 * Callback that takes a UserResourceModel and a bool flag named checkIsExist.
 */
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.PackPorts
{
    public delegate void AddUserRes(UserResourceModel userRes, bool checkIsExist);
}

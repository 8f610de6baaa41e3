using System.Collections.Generic;
using System.Windows;
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// The disc ("光盘版", appSettings IfByCd) sign-in. It is kept apart from LoginHelper.cs, which
    /// another part shares.
    /// </summary>
    public static class LoginHelperCdExtensions
    {
        /// <summary>Id of the built-in disc user when appSettings "CdUserId" is not set.</summary>
        public const string DefaultCdUserId = "cd_user";

        /// <summary>The built-in user of the disc edition (appSettings CdUserId / CdUserName).</summary>
        public static UserModel CreateCdUser()
        {
            string id = ConfigHelper.GetKeyValue("CdUserId");
            string name = ConfigHelper.GetKeyValue("CdUserName");
            if (string.IsNullOrEmpty(id))
            {
                id = DefaultCdUserId;
            }
            if (string.IsNullOrEmpty(name))
            {
                name = "光盘用户";
            }
            return new UserModel
            {
                UserId = id,
                RegName = id,
                Name = name,
                UserType = "1",
                ListDevArr = new List<List<DeviceModel>>()
            };
        }

        /// <summary>
        /// Signs in the disc user without the network: stores it as the only local user and opens
        /// the main window's home page offline.
        /// </summary>
        public static void LoginByCdInner(this LoginHelper loginHelper)
        {
            loginHelper.SaveLoginResultInfo(CreateCdUser());
            var mainWin = Application.Current?.MainWindow as MainWindow;
            mainWin?.ShowCdHome();
        }
    }
}

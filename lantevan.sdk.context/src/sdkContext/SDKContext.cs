using System;
using lantevan.sdk.context;
using SdkSignIn;
using SELMELIO.LantevanUtility;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.sdkContext
{
    /// <summary>
    /// The reader SDK as the clients (miviTo, TALMETIA) drive it: its start with the server and
    /// channel, the sign-in of the user an account login authorised, the sign-out, the style and
    /// the online-time record. The signed-in user lives in CommonParamter, where the SDK's requests
    /// and windows read it.
    /// </summary>
    public class SDKContext
    {
        public static SDKContext Instance { get; } = new SDKContext();

        private SDKContext()
        {
        }

        /// <summary>The SDK server given at Init, which the sign-in asks.</summary>
        public string ServerUrl { get; private set; }

        public DataStatisticHelper DataStatisticHelper { get; } = new DataStatisticHelper();

        /// <summary>Whether the junior (primary-school) style is shown; set by IniStyle.</summary>
        public bool IsJunior { get; set; }

        /// <summary>
        /// Raised once when a reply refuses the signed-in user's token (see
        /// SdkConstants.IsTokenInvalid); the same event as SdkConstants.WhenTokenInvalidHandler.
        /// </summary>
        public event EventHandler WhenTokenInvalidHandler
        {
            add { SdkConstants.WhenTokenInvalidHandler += value; }
            remove { SdkConstants.WhenTokenInvalidHandler -= value; }
        }

        /// <summary>
        /// Starts the SDK for the channel <paramref name="clientId"/> of product
        /// <paramref name="productId"/>. <paramref name="isLessThanWin10"/> is what the caller
        /// knows of the system; nothing in the SDK reads it.
        /// </summary>
        public void Init(string serverUrl, string clientId, bool isLessThanWin10, string productId)
        {
            ServerUrl = serverUrl;
            CommonParamter.Instance.ProductId = productId;
            ReInit(clientId);
        }

        /// <summary>Switches the SDK to another channel (client id).</summary>
        public void ReInit(string clientId)
        {
            CommonParamter.Instance.ClientId = clientId;
        }

        /// <summary>
        /// Signs in user <paramref name="userId"/> with the authorisation code of its account login.
        /// Returns 0 on success; 1 when the code or the user is missing, 2 when the sign-in gave no
        /// token.
        /// </summary>
        public int Login(string authorizeCode, string userId)
        {
            if (string.IsNullOrEmpty(authorizeCode) || string.IsNullOrEmpty(userId))
            {
                return 1;
            }
            var token = SdkSignInClient.SignIn(ServerUrl, CommonParamter.Instance.ClientId, authorizeCode, userId);
            if (token == null)
            {
                return 2;
            }
            var attribute = token.userAttribute;
            var param = CommonParamter.Instance;
            param.AccToken = token;
            param.LoginUserId = userId;
            param.CurrentUserId = userId;
            param.LoginUserName = userId;
            param.UserShowName = string.IsNullOrEmpty(attribute?.rname) ? userId : attribute.rname;
            param.PhoneNumber = attribute?.phone;
            param.IsBindPhone = !string.IsNullOrEmpty(attribute?.phone);
            param.UserPhoto = attribute?.photo;
            param.OrgsPath = Convert.ToString(attribute?.org_id);
            param.IsLogin = true;
            SdkConstants.IsTokenInvalid = false;
            return 0;
        }

        /// <summary>Signs the user out of the SDK: its token and user are forgotten.</summary>
        public void Logout()
        {
            var param = CommonParamter.Instance;
            param.AccToken = null;
            param.IsLogin = false;
            param.LoginUserId = string.Empty;
            param.CurrentUserId = string.Empty;
            DataStatisticHelper.UserOnlineTime = default(DateTime);
        }

        /// <summary>
        /// Sets the style from the SDK's switch (SdkConstants.IsUseJuniorStyle) and tells the
        /// windows (CommonParamter.WhenAppStyleChanagedHandler).
        /// </summary>
        public void IniStyle()
        {
            IsJunior = SdkConstants.IsUseJuniorStyle;
            CommonParamter.WhenAppStyleChanagedHandler?.Invoke(this, EventArgs.Empty);
        }
    }
}

using SELMELIO.SelvaRa.Paramter;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The signed-in user as the textbook info asks for it: the session's token and account.
    /// </summary>
    public static class FxLogin
    {
        public static string Token
        {
            get { return BaseDataHelper.TOKEN; }
        }

        public static FxLoginUser User
        {
            get { return new FxLoginUser { Account = CommonParamter.Instance.LoginUserId }; }
        }
    }
}

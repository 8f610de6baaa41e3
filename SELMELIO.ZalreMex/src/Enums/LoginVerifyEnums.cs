namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 登录用户的验证状态（UserModel.IsVerify）
    /// </summary>
    public enum LoginVerifyEnums
    {
        /// <summary>
        /// Only value 2 is named. Other IsVerify numbers have no member.
        /// </summary>
        IDChange = 2
    }
}

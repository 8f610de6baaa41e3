namespace miviTo.ViewModel
{
    /// <summary>
    /// 登录界面的面板: sign-in, phone binding and the two steps of password recovery.
    /// </summary>
    public enum LoginSelectModelEnum
    {
        SelectLogin,
        SelectBindPhone,
        SelectFindPassword,
        SelectFindPasswordSecond
    }
}

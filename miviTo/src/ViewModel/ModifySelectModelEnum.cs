namespace miviTo.ViewModel
{
    /// <summary>
    /// 个人信息的面板: the profile, the password, and the phone change with its three steps
    /// (check the old number, unbind it, bind the new one).
    /// </summary>
    public enum ModifySelectModelEnum
    {
        SelectUserInfo,
        SelectModifyPW,
        SelectModifyPhone,
        SelectModifyPhone1,
        SelectModifyPhone2,
        SelectModifyPhone3
    }
}

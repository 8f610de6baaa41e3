namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 登录、注册与账号的提示文字
    /// </summary>
    public static class webinfo
    {
        /// <summary>
        /// Except for selectschool, all values are display text. selectschool is a relative page
        /// path with no leading slash.
        /// </summary>
        public const string warning = "提示";
        public const string serverbusynow = "服务器忙，请稍后再试。";
        public const string activitefailure = "账号激活失败。";
        public const string inputcode = "请输入密码";
        public const string inputcreatcode = "请设置密码";
        public const string inputerror = "输入有误，请重新输入。";
        public const string inputschooleandgrade = "请选择学校和年级";
        public const string inputuserid = "请输入账号";
        public const string inputusername = "请输入姓名";
        public const string inputvalidcode = "请输入验证码";
        /// <summary>
        /// Same text as AppMessage.ExitLoginTip, so keep both in step.
        /// </summary>
        public const string loginoutvalue = "确定要退出登录吗？";
        public const string notshowuser = "用户不存在";
        public const string passworderror = "账号或密码错误";
        /// <summary>
        /// The size in this text has to match the limit enforced wherever the text is shown.
        /// </summary>
        public const string pictureistoolarge = "图片不能超过2M";
        public const string registerysuccess = "注册成功";
        public const string resetpasswordfaile = "重置密码失败";
        public const string resetpasswordsuccess = "重置密码成功";
        /// <summary>
        /// 选择学校的页面（相对于WebServerUrl）
        /// </summary>
        public const string selectschool = "web/selectschool.html";
        public const string userissnull = "用户信息为空";
        public const string userstudentselectgrade = "请选择年级";
        public const string userteacherselectgrade = "请选择任教学段和学科";
        public const string validcodeerror = "验证码错误";
    }
}

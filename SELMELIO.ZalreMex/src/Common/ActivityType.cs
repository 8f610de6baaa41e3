namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 资源批注操作的事件ID
    /// </summary>
    public static class ActivityType
    {
        public const string AR_UserResource = "AR_UserResource";
        /// <summary>
        /// Delete and rename each have a start ID and a separate ...Suc ID, for example AR_DelCom
        /// and AR_DelComSuc.
        /// </summary>
        public const string AR_DelCom = "AR_DelCom";
        public const string AR_DelComSuc = "AR_DelComSuc";
        public const string AR_ReName = "AR_ReName";
        public const string AR_ReNameSuc = "AR_ReNameSuc";
        public const string AR_Download = "AR_Download";
    }
}

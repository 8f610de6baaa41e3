namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// Approval states (UserResourceModel.State), the "myself" range (RangeType) and the title
    /// marker of fraction resources (Ex1) read by the approval converters. Only -90 (免审) is
    /// named in the code; the other values are stand-ins chosen here.
    /// </summary>
    public static class UserResourceStatus
    {
        public const int NO_APPROVAL_STATUS = -90;
        public const int TO_APPROVAL_STATUS = 0;
        public const int ALLOWED_STATUS = 1;
        public const int TO_APPROVAL_AGAIN = 2;

        public const string NO_APPROVAL_STATUS_STR = "-90";
        public const string TO_APPROVAL_STATUS_STR = "0";
        public const string ALLOWED_STATUS_STR = "1";
        public const string TO_APPROVAL_AGAIN_STR = "2";

        public const string RangeType_Myself = "1";
        public const string FractionTitle = "fraction";
    }
}

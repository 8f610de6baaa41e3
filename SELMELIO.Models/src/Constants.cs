namespace SELMELIO.Models
{
    /// <summary>
    /// Initial values of user resource records; each matches the Default of its column.
    /// </summary>
    internal static class Constants
    {
        public static class ResState
        {
            public const int EResStateNormal = 100;
        }

        public static class PosType
        {
            public const int ESDCard = 0;
        }

        public static class LocalPVTBizType
        {
            public const string NormalRes = "0";
        }
    }
}

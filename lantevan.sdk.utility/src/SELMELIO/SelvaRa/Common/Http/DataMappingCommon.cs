namespace SELMELIO.SelvaRa.Common.Http
{
    /// <summary>
    /// Constants of the data exchange. The code holds no values for them: these
    /// placeholders stand in until the server's values are set here.
    /// </summary>
    public static class DataMappingCommon
    {
        public const string XXTEA_KEY = "XXTEA_KEY_PLACEHOLDER";

        public const string VALID_STATUS = SELMELIO.Security.SignHelper.VALID_STATUS;
    }
}

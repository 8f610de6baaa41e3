namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 教材PDF的加密方式, named by the data folder its books are kept in (Data/{方式}/{教材ID}).
    /// Downloaded books are kept under XAesEnc.
    /// </summary>
    public static class EncrpytionType
    {
        public const string AES = "XAesEnc";
        public const string AES_CBC = "XAesCbcEnc";
    }
}

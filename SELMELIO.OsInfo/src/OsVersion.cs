namespace SELMELIO.OsInfo
{
    /// <summary>
    /// Windows versions, numbered major * 10 + minor (6.1 is 61, 10.0 is 100).
    /// </summary>
    public enum OsVersion
    {
        Windows10 = 100
    }
}

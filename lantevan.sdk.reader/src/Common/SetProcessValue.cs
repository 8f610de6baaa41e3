namespace lantevan.sdk.reader.Common
{
    /// <summary>The progress of a user-data import, 0 to 100.</summary>
    public delegate void SetProcessValue(double progress);
}

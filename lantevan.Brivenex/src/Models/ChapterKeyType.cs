namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// The key under which 我的课件 remembers the user's chapter (its view reads "1004").
    /// </summary>
    public enum ChapterKeyType
    {
        BrivenexHome = 1004
    }
}

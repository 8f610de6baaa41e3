namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// The key under which 名师课件 remembers the user's chapter (its view reads "1005").
    /// </summary>
    public enum TypeEnum
    {
        TextBookCourseWareFilter = 1005
    }
}

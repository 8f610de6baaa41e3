namespace lantevan.sdk.reader.Common
{
    /// <summary>Imports a page's annotations (an FDF file) into the open book.</summary>
    public delegate bool ImportFDF(int pageIndex, string filePath);
}

namespace lantevan.sdk.reader.Common
{
    /// <summary>Asks the user a yes/no question; true for yes.</summary>
    public delegate bool ShowQuestionMessgae(string message);
}

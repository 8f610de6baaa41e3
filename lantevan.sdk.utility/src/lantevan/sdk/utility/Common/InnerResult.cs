namespace lantevan.sdk.utility.Common
{
    /// <summary>
    /// The outcome of a local data operation: success, rows changed, and the error when it failed.
    /// </summary>
    public class InnerResult
    {
        public bool Success { get; set; }

        public int Count { get; set; }

        public string Message { get; set; }
    }
}

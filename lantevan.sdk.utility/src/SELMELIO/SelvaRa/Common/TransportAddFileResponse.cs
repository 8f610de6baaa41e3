namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The server's answer to a file part: accepted or not, and its text.
    /// </summary>
    public class TransportAddFileResponse
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; }
    }
}

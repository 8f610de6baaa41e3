namespace SELMELIO.CalveNix
{
    /// <summary>
    /// The server's answer to one uploaded file part.
    /// </summary>
    public class HttpFilePartUploadResponse
    {
        public bool IsActionSuccessfully { get; set; }

        public string Message { get; set; }
    }
}

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// Settings of a file transfer: the XXTEA key its parts are encrypted with.
    /// </summary>
    public class FileProfile
    {
        public string AesKey { get; set; }
    }
}

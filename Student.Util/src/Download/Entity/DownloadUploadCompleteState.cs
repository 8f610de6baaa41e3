namespace Student.Util.Download.Entity
{
    /// <summary>
    /// Success is 0, the default of a fresh value.
    /// </summary>
    public enum DownloadUploadCompleteState
    {
        Success,
        Failed
    }
}

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Asks the front end whether to try a failed download of a book's resources again.
    /// </summary>
    public delegate bool QuestionRetryResourceDownloadFail(string tbId);
}

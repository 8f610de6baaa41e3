namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Asks the front end whether to try a failed book download again.
    /// </summary>
    public delegate bool QuestionRetryDownloadFail(string tbId);
}

namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// Galleries (Gallery) whose resources open their own tools: the study material of the
    /// precision-teaching service, and read-aloud evaluation.
    /// </summary>
    public enum GalleryResComeFrom
    {
        PrecisionProfessionForStudy = 6,
        SpeechEvaluatorForRead = 7
    }
}

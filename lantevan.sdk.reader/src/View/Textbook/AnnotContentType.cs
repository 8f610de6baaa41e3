namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// The ResType a textbook resource gets as courseware content.
    /// </summary>
    public enum AnnotContentType
    {
        Img = ResTypeEnums.图片,
        Video = 11,
        SanMaoBook = 20,
        DictTranslate = 21,
        PrecisionProfessionForStudy = 22,
        SpeechEvaluatorForRead = 23
    }
}

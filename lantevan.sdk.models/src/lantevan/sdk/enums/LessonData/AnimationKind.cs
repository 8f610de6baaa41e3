namespace lantevan.sdk.enums.LessonData
{
    /// <summary>
    /// Kind of a card animation.
    /// </summary>
    public enum AnimationKind
    {
        CommonFade
    }
}

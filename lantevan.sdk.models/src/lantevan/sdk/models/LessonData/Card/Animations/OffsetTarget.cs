namespace lantevan.sdk.models.LessonData.Card.Animations
{
    /// <summary>
    /// Axis an offset applies to.
    /// </summary>
    public enum OffsetTarget
    {
        X,
        Y,
        XY
    }
}

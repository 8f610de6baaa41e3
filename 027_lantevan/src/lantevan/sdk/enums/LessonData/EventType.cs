namespace lantevan.sdk.enums.LessonData
{
    /// <summary>
    /// Trigger that starts an animation.
    /// </summary>
    public enum EventType
    {
        None,
        PageOut
    }
}

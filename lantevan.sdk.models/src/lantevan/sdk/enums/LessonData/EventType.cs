namespace lantevan.sdk.enums.LessonData
{
    /// <summary>
    /// Trigger that starts an animation.
    /// </summary>
    public enum EventType
    {
        None,
        PageOut,
        /// <summary>
        /// An element's entrance (the default of a new AnimationSettings).
        /// </summary>
        PageIn
    }
}

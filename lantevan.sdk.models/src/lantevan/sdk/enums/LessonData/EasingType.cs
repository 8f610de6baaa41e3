namespace lantevan.sdk.enums.LessonData
{
    /// <summary>
    /// Easing function of an animation; card files carry it as a number.
    /// </summary>
    public enum EasingType
    {
    }
}

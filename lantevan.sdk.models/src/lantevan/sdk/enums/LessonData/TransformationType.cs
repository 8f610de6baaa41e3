namespace lantevan.sdk.enums.LessonData
{
    /// <summary>
    /// Transform that uses an animation's centre point; card files carry it as a number.
    /// </summary>
    public enum TransformationType
    {
    }
}

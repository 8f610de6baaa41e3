namespace lantevan.sdk.enums.LessonData
{
    /// <summary>
    /// Part of an element that a colour animation colours; card files carry it as a number.
    /// </summary>
    public enum ColorTarget
    {
    }
}

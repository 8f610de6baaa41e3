namespace lantevan.sdk.models.LessonData
{
    /// <summary>
    /// Kind of an element on a card.
    /// </summary>
    public enum ElementType
    {
        Image,
        Video,
        VideoFill,
        VideoPlan,
        Formula,
        FormulaAnswer,
        FormulaFill,
        Mathematics,
        Chemical,
        Comparison,
        RegularPolygon,
        SubCard
    }
}

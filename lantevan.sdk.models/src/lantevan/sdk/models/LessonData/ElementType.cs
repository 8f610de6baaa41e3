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
        /// <summary>
        /// A card inside a card (content: CardData). The exporter names it Comparison and the
        /// player SubCard: one kind under two names.
        /// </summary>
        SubCard = Comparison,
        // Card editor items with no resource of their own.
        Text = 12,
        Table,
        RegularMask
    }
}

namespace lantevan.sdk.models.LessonData.Card
{
    /// <summary>
    /// How a comment card is saved; the front end sets it.
    /// </summary>
    public enum CommentCardSaveType
    {
        New
    }
}

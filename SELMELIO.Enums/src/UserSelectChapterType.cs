namespace SELMELIO.Enums
{
    /// <summary>
    /// Which of the user's remembered chapter positions a record is (one is kept per type).
    /// </summary>
    public enum UserSelectChapterType
    {
        Textbook,
        Journal,
        Courseware
    }
}

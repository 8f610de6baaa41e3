namespace DigiBook.Entity
{
    /// <summary>
    /// Where a book was opened from, which the reader is told: Normal from the shelf (the
    /// default), Readera from a web page, the others from the modules they name;
    /// CallBookContentsPage opens it at its contents.
    /// </summary>
    public enum OpenWay
    {
        Normal,
        Readera,
        NewClass,
        IsCourseCenter,
        Task,
        TeachPrepare,
        ResourceCenter,
        CallBookContentsPage
    }
}

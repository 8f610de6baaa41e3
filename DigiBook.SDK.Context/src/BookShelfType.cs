namespace DigiBook
{
    /// <summary>
    /// The shelf the textbook shelf shows: the user's own books (MyBookShelf, SYSTEM_SELF in the
    /// student client) or the publisher's store (GEPBookShelf, BOOK_STORE).
    /// </summary>
    public enum BookShelfType
    {
        MyBookShelf,
        GEPBookShelf,
        SYSTEM_SELF,
        BOOK_STORE
    }
}

namespace DigiBook.SDK.Context
{
    /// <summary>
    /// Told of each change of a book download's state.
    /// </summary>
    public delegate void DLStatusCallback(string bookId, DLStatusArgs args);
}

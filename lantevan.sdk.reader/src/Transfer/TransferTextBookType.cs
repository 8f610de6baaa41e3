namespace lantevan.sdk.reader.Transfer
{
    /// <summary>
    /// TransType of a textbook download row: 0 the whole book with its resources, 1 the book and
    /// the chosen chapters only (a resume that lost its chapter list falls back to this).
    /// </summary>
    public enum TransferTextBookType
    {
        Whole = 0,
        OnlyTextbook = 1
    }
}

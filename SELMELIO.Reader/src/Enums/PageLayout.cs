namespace SELMELIO.Reader.Enums
{
    /// <summary>
    /// The control's page layouts: one page or two pages side by side, each also in the stream
    /// reading form used when the SDK was started with streamReading.
    /// </summary>
    public enum PageLayout
    {
        SinglePage = 0,
        DoubleSheet = 1,
        StreamReadingSinglePage = 2,
        StreamReadingDoubleSheet = 3
    }
}

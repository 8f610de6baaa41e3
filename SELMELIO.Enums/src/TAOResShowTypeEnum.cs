namespace SELMELIO.Enums
{
    /// <summary>
    /// How a textbook resource marker shows its resource (its ResType): a single image as a
    /// document in the pop-up viewer, or audio played in the background between pages.
    /// </summary>
    public enum TAOResShowTypeEnum
    {
        Document = 30,
        Interval = 31
    }
}

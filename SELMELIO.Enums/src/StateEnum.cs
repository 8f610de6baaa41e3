namespace SELMELIO.Enums
{
    /// <summary>
    /// Initial state of a textbook.
    /// </summary>
    public enum StateEnum
    {
        Selected
    }
}

namespace SELMELIO.Enums
{
    /// <summary>
    /// Initial marker of a textbook's modify time.
    /// </summary>
    public enum ModifyTimeEnum
    {
        LastModifyTime
    }
}

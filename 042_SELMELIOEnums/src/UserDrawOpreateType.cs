namespace SELMELIO.Enums
{
    /// <summary>
    /// The drawing operation a user has chosen.
    /// </summary>
    public enum UserDrawOpreateType
    {
        None
    }
}

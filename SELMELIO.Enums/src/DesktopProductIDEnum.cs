namespace SELMELIO.Enums
{
    /// <summary>
    /// Desktop products; their number keys what each remembers per user (the shared courseware
    /// lists of lantevan.Brivenex store their chapter under 教学学习课件).
    /// </summary>
    public enum DesktopProductIDEnum
    {
        教学学习课件 = 1006
    }
}

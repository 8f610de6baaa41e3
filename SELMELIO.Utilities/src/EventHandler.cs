namespace SELMELIO.Utilities
{
    /// <summary>
    /// An event whose argument is any type, not only EventArgs.
    /// </summary>
    public delegate void EventHandler<in T>(object sender, T e);
}

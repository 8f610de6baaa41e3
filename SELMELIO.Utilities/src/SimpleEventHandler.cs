namespace SELMELIO.Utilities
{
    /// <summary>
    /// An event that hands on one value and no sender.
    /// </summary>
    public delegate void SimpleEventHandler<in T>(T arg);
}

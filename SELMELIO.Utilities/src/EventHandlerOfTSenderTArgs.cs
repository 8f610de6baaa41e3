namespace SELMELIO.Utilities
{
    /// <summary>
    /// An event that hands on two values, e.g. a connection and the message it received.
    /// </summary>
    public delegate void EventHandler<in TSender, in TArgs>(object sender, TSender source, TArgs e);
}

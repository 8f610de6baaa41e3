namespace SELMELIO.LocalDB
{
    /// <summary>
    /// Options of a SQLiteConnection; with a TraceFormatter every statement is written to the trace
    /// listeners.
    /// </summary>
    public class SQLiteConnectionOptions
    {
        public TraceFormatter TraceFormatter { get; set; }
    }
}

/*
 * A parameterless void delegate that passes no data to its handlers.
 */
namespace lantevan.sdk.reader.View.Textbook
{
    public delegate void SortMyTextBook();
}

/*
 * Lists operator menu entries, numbered upward in declaration order.
 */
namespace lantevan.sdk.reader.Enums
{
    public enum OperatorMenueType
    {
        /// <summary>
        /// None is zero, so it is also the default value.
        /// </summary>
        None = 0,
        NoteInput,
        NoteList,
        Screenshot,
        BookMark,
        Spotlight,
        Tool,
        Blackboard,
        Timer,
        StartClass,
        Courseware,
        Logo
    }
}

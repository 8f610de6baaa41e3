/*
 * A parameterless void delegate; any void, argument-free method can be attached.
 */
namespace lantevan.sdk.reader.View.TextbookAnswer
{
    public delegate void ClosePopup();
}

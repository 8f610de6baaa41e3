/*
 * Lists four player display modes; Normal is the default zero value.
 */
namespace lantevan.sdk.reader.View
{
    public enum PlayerMode
    {
        Normal,
        Mini,
        Edit,
        Slider
    }
}

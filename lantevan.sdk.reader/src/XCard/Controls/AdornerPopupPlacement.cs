/*
 * Lists four sides for popup placement; Top is the default zero value.
 */
namespace lantevan.sdk.reader.XCard.Controls
{
    public enum AdornerPopupPlacement
    {
        Top,
        Right,
        Left,
        Bottom
    }
}

/*
 * A delegate passing two System.Drawing rectangles: the whole area and the selected part.
 */
using lantevan.sdk.reader.View.UserControls;
using System.Drawing;

namespace lantevan.sdk.reader.View.Textbook
{
    public delegate void GetThumbRect(Rectangle rectAll, Rectangle rectSelect);
}

/*
 * Lists table border choices, each with a Description holding one escaped character rather than
 * readable text.
 */
using System.ComponentModel;

namespace lantevan.sdk.reader.XCard.YateRichEditor.Controls
{
    //表格样式
    public enum BorderType
    {
        /// <summary>
        /// All is the default zero value; the other members number upward in declaration order, so
        /// Bottom is 5.
        /// </summary>
        [Description("\uE7B5")]
        All,
        [Description("\uE7BA")]
        Clear,
        [Description("\uE7B7")]
        Left,
        [Description("\uE7B6")]
        Right,
        [Description("\uE7B8")]
        Top,
        [Description("\uE7B9")]
        Bottom
    }
}

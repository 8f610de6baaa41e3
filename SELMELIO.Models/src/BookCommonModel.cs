/*
 * Two plain holders: one carries a file name, the other a file name with its size.
 */
using SELMELIO.Attributes;

namespace SELMELIO.Models
{
    public class JsCommonNameModel
    {
        public string FileName { get; set; }
    }

    public class TextBookFileInfo
    {
        public string FileName { get; set; }
        public long FileSize { get; set; }
    }
}

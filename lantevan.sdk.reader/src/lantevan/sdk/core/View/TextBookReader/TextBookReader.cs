using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.core.View.TextBookReader
{
    /// <summary>
    /// The reader window the hosts create and keep as BaseBookReader.Instance (TALMETIA's and miviTo's
    /// main windows; DesktopTool knows it by this type name): the book reader as BaseBookReader makes it.
    /// </summary>
    public class TextBookReader : BaseBookReader
    {
    }
}

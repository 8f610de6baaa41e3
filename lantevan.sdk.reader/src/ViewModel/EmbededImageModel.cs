using SELMELIO.Models;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// One gallery printed on a page, shown as a slideshow over its place (EmbededImageControl).
    /// </summary>
    public class EmbededImageModel
    {
        /// <summary>
        /// The gallery resource (its file is the gallery's image package).
        /// </summary>
        public ResourcesModel AnnotContent { get; set; }
    }
}

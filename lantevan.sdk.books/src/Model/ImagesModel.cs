using System.Collections.Generic;

namespace lantevan.sdk.books.Model
{
    /// <summary>
    /// A book's images.json: its pictures, and the names of its picture list and picture settings
    /// on the resource server.
    /// </summary>
    public class ImagesModel
    {
        public List<ImageModel> images { get; set; } = new List<ImageModel>();

        public string json { get; set; }

        public string imagesConfig { get; set; }
    }
}

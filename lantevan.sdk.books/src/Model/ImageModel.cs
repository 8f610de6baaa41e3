namespace lantevan.sdk.books.Model
{
    /// <summary>
    /// A picture of images.json; imageType "4" is a preview page.
    /// </summary>
    public class ImageModel
    {
        public string imageType { get; set; }

        /// <summary>
        /// The picture's path below the book's folder and on the resource server.
        /// </summary>
        public string picpaksmall { get; set; }

        public string islandbookimage { get; set; }

        public double islandbookwidth { get; set; }

        public double islandbookheight { get; set; }
    }
}

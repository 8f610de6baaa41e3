namespace lantevan.sdk.books.Model
{
    /// <summary>
    /// A preview page of a book, as a local picture.
    /// </summary>
    public class ImagePathModel
    {
        public string ImageUrl { get; set; }

        public bool hasIslandBookImage { get; set; }

        public string IslandBookImageUrl { get; set; }

        public double islandBookWidth { get; set; }

        public double islandBookHeignt { get; set; }
    }
}

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// A file of a finished task in the transfer manager window: the path of its icon and, loaded,
    /// the icon itself.
    /// </summary>
    public class LocalResource
    {
        public string ResIconPath { get; set; }

        public object Icon { get; set; }
    }
}

namespace SELMELIO.Reader.Model
{
    /// <summary>
    /// Where a resource annotation stands: its page and its rectangle in page space (top above
    /// bottom). GetResLocation and SetResLocation hand it on as JSON.
    /// </summary>
    public class ResLocation
    {
        public int PageIndex { get; set; }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }
    }
}

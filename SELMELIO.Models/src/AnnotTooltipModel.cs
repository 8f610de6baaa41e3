/*
 * Plain data holder for an annotation tooltip: a rectangle given by Left, Top, Right and Bottom
 * floats on page PageIndex, plus title, id and sort order.
 */
namespace SELMELIO.Models
{
    /// <summary>
    /// 批注说明
    /// </summary>
    public class AnnotTooltipModel
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
        public float Right { get; set; }
        public int PageIndex { get; set; }
        public string Title { get; set; }
        public string Id { get; set; }
        public int SortIndex { get; set; }
    }

}

// Stand-in for Blend's Microsoft.Expression.Drawing (not served by any registry here).
namespace Microsoft.Expression.Media
{
    /// <summary>How an arc's thickness is given: in pixels, or as a share (0-1) of its radius.</summary>
    public enum UnitType
    {
        Pixel,
        Percent
    }
}

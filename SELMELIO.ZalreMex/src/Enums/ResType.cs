namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 页面上批注资源的类别
    /// </summary>
    public enum ResType
    {
        /// <summary>
        /// Values are explicit, so reordering the lines keeps them, but renumbering changes
        /// meaning. 1 has no member.
        /// </summary>
        UserRes = 5,
        Note = 6,
        Mark = 2,
        Video = 3,
        Audio = 4,
        Picture = 0
    }
}

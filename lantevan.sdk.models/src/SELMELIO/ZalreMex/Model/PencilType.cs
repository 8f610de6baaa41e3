namespace SELMELIO.ZalreMex.Model
{
    /// <summary>
    ///     线条绘制类型
    /// </summary>
    public enum PencilType
    {
        /// <summary>
        ///     直线
        /// </summary>
        PencilLine,

        /// <summary>
        ///     曲线
        /// </summary>
        PencilCurve
    }
}

namespace SELMELIO.Windows.Enums
{
    /// <summary>
    /// 尺寸调整方向
    /// </summary>
    public enum SizeType
    {
        Width,
        Height,
        Both,
    }
}

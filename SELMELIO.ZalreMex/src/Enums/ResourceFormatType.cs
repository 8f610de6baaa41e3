namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 拖放资源的格式类别
    /// </summary>
    public enum ResourceFormatType
    {
        Media,
        Tool
    }
}

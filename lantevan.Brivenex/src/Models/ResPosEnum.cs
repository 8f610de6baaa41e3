namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 资源打开位置: tells the player where a resource was opened from (PosType).
    /// </summary>
    public enum ResPosEnum
    {
        资源中心 = 2
    }
}

namespace SELMELIO.Models
{
    /// <summary>
    /// Backed by uint with spaced values: Join 0, Heart 1000, Leave 5000.
    /// </summary>
    public enum States : uint
    { 
        /// <summary>
        /// 加入
        /// </summary>
        Join=0,
        /// <summary>
        /// 心跳
        /// </summary>
        Heart=1000,
        /// <summary>
        /// 离开
        /// </summary>
        Leave=5000
    }
}

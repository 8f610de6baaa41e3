namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 应用类型
    /// </summary>
    public enum EnumAppType
    {
        PEPSCHOOL
    }
}

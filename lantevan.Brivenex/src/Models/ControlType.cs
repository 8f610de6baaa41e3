namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 控制端类型: the name goes to the page in the nbMaster cookie.
    /// </summary>
    public enum ControlType
    {
        Master
    }
}

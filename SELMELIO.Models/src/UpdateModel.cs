namespace SELMELIO.Models
{
    /// <summary>
    /// 升级包信息: the version of a client update and its state (0: an update is waiting).
    /// </summary>
    public class UpdateModel
    {
        public string Version { get; set; }

        public int State { get; set; }
    }
}

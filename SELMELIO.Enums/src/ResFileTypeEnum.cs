namespace SELMELIO.Enums
{
    /// <summary>
    /// 用户资源的文件类别
    /// </summary>
    public enum ResFileTypeEnum
    {
        录音 = 4
    }
}

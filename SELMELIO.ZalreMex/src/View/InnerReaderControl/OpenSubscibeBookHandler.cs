namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    /// <summary>
    /// 打开订阅的书籍Handler
    /// </summary>
    public delegate void OpenSubscibeBookHandler(string objUserId, string fdfPath);
}

namespace SELMELIO.ZalreMex.View.PDFPageTurn
{
    /// <summary>
    /// 左翻页结束时执行的回掉函数
    /// </summary>
    public delegate void TurnLeftFinish();

    /// <summary>
    ///     右翻页结束时执行的回调函数
    /// </summary>
    public delegate void TurnRightFinish();
}

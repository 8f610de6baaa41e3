namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    /// <summary>
    /// ContentView选中章节时引发的跳转页码事件.
    /// </summary>
    /// <param name="PageNum">页码</param>
    public delegate void PageIndexChannged(int PageNum);
}

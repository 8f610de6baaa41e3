using System;
namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 设置书本和章节信息
    /// </summary>
    public delegate void SetBookChapterInfo(Tuple<string, string, string, string, string> tupleInfo);
}

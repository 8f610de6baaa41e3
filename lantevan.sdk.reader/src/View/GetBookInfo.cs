using System.Collections.Generic;
using SELMELIO.Models;

namespace lantevan.sdk.reader.View
{
    /// <summary>The book picker's choice: the books shown, the stage, subject, chapter and publisher chosen, and whether the choice changed.</summary>
    public delegate void GetBookInfo(List<TextBookInfoModel> lstBookData, string xd, string xk, string chapterId, string publisher, bool isChanged);
}

using SELMELIO.Models;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>The chapters chosen in the chapter control changed.</summary>
    public delegate void ChanpterSelectChanged(ChaptersModelList chapterList);
}

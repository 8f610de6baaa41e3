namespace SELMELIO.Models
{
    /// <summary>
    /// 页码信息: one entry of a player's page list.
    /// </summary>
    public class PageInfoModel
    {
        /// <summary>1-based page number.</summary>
        public int PageIndex { get; set; }

        /// <summary>1-based page number shown in the page picker.</summary>
        public int PageNum { get; set; }

        /// <summary>The picker's text, such as "3/10页".</summary>
        public string PageName { get; set; }
    }
}

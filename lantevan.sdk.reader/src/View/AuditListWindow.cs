using SELMELIO.Models;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// The review list opened from a page's review ("查看"): the book's review overview, as the
    /// reader's review side list shows it, for the object's page.
    /// </summary>
    public class AuditListWindow : AuditResourcesWindow
    {
        public AuditListWindow(AuditModel model) : base(model.TbId, model.PageNum, model.PageNum, false)
        {
        }
    }
}

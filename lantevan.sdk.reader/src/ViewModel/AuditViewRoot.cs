using System.Collections.Generic;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// Reply of the review server's textbook overview (audit/textbook/overview.json): per textbook,
    /// its chapters with their review counts.
    /// </summary>
    public class AuditViewRoot
    {
        public int _APP_RESULT_OPT_CODE { get; set; }

        public List<AuditTextbookView> textbook_list { get; set; } = new List<AuditTextbookView>();
    }
}

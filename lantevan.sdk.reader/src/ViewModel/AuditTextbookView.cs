using System.Collections.Generic;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>One textbook of the review overview, with its chapters.</summary>
    public class AuditTextbookView
    {
        public string tb_id { get; set; }

        public List<AuditView> chapter_list { get; set; } = new List<AuditView>();
    }
}

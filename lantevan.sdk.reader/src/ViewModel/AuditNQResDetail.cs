using System.Collections.Generic;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// The review detail of the embedded resources on one page side (the data of its
    /// AuditDetailUserControl): the resources checked, unchecked and not yet reviewed.
    /// </summary>
    public class AuditNQResDetail
    {
        public bool IsLeftPage { get; set; }

        public List<AuditRes_List> ResChecked { get; set; }

        public List<AuditRes_List> ResUnChecked { get; set; }

        public List<AuditRes_List> ResNoAudited { get; set; }
    }
}

using System.Collections.ObjectModel;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>The chapters the review list window shows, in display order.</summary>
    public class AuditViewList : ObservableCollection<AuditView>
    {
    }
}

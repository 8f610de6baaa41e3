/*
 * Observable collection of audit records, raising change events on add and remove.
 */
using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
    public class AuditModelList : ObservableCollection<AuditModel>
    {
        private static AuditModelList s_Instance_AuditModelList;
    }
}

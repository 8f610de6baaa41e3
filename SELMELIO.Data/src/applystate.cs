using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// A row of the appcenter_state table (AppCenterStateModel's): one app's state for one user.
    /// </summary>
    [Table("appcenter_state")]
    public class applystate : LocalEntity
    {
        [Column("apply_id")]
        public string id { get; set; }

        [Column("userid")]
        public string userid { get; set; }

        [Column("state")]
        public string state { get; set; }

        [Column("downloadtime")]
        public string downloadtime { get; set; }
    }
}

using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// A row of the popInfo table (PopInfoModel's): a popup type already shown to a user.
    /// </summary>
    [Table("popInfo")]
    public class popinfo : LocalEntity
    {
        [Column("type")]
        public string id { get; set; }

        [Column("userid")]
        public string userid { get; set; }

        [Column("comment")]
        public string comment { get; set; }
    }
}

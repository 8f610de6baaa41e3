using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// A row of the selectServer table (SelectServerModel's): the chosen server.
    /// </summary>
    [Table("selectServer")]
    public class selectserver : LocalEntity
    {
        [Column("serverType")]
        public string servertype { get; set; }

        [Column("comment")]
        public string comment { get; set; }
    }
}

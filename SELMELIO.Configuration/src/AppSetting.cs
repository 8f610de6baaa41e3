using SELMELIO.Attributes;

namespace SELMELIO.Configuration
{
    /// <summary>
    /// Maps one row of lantevan_settings, the table created in SqliteConfiguration.Load.
    /// </summary>
    [Table("lantevan_settings")]
    public class AppSetting
    {
        /// <summary>
        /// NOCASE makes key comparisons ignore case, so "Port" and "port" refer to the same row.
        /// </summary>
        [NotNull]
        [PrimaryKey]
        [Collation("NOCASE")]
        [Column("key")]
        public string Key { get; set; }

        [Column("value")]
        public string Value { get; set; }

        [Column("comment")]
        public string Comment { get; set; }
    }
}

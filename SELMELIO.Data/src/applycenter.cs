using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// A row of the appcenter table (AppCenterModel's).
    /// </summary>
    [Table("appcenter")]
    public class applycenter : LocalEntity
    {
        [Column("apply_id")]
        public string id { get; set; }

        [Column("apply_name")]
        public string name { get; set; }

        [Column("apply_type")]
        public string type { get; set; }

        [Column("banner_url")]
        public string bannerurl { get; set; }

        [Column("download_url")]
        public string downloadurl { get; set; }

        [Column("start_url")]
        public string starturl { get; set; }

        [Column("md5")]
        public string md5 { get; set; }

        [Column("version_number")]
        public string version { get; set; }

        [Column("apply_description")]
        public string description { get; set; }
    }
}

using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// A row of the devices table (DeviceModel's) as DevicesDataAccess reads and writes it.
    /// </summary>
    [Table("devices")]
    public class devices : LocalEntity
    {
        [Column("id")]
        public string id { get; set; }

        [Column("name")]
        public string name { get; set; }

        [Column("s_type")]
        public int? type { get; set; }

        [Column("device_flag")]
        public int devflg { get; set; }
    }
}

using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// A row of the operate_records table (OperateRecordModel's), with the date key and the accumulated operating time.
    /// </summary>
    [Table("operate_records")]
    public class operaterecord : LocalEntity
    {
        [Column("id")]
        public string id { get; set; }

        [Column("userid")]
        public string userid { get; set; }

        [Column("datekey")]
        public string datekey { get; set; }

        [Column("num")]
        public int opertecounts { get; set; }

        [Column("operetespantmcounts")]
        public int operetespantmcounts { get; set; }
    }
}

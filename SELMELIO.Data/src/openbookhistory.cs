using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// A row of the textbook_open_history table (OpenBookHistoryModel's).
    /// </summary>
    [Table("textbook_open_history")]
    public class openbookhistory : LocalEntity
    {
        [Column("tb_id")]
        public string tbid { get; set; }

        [Column("userid")]
        public string userid { get; set; }

        [Column("filename")]
        public string filename { get; set; }

        [Column("page_num")]
        public int pagenum { get; set; }

        [Column("sheet_layout")]
        public string sheetlayout { get; set; }

        [Column("res_switch")]
        public bool resswitch { get; set; }

        [Column("last_time")]
        public string lasttime { get; set; }
    }
}

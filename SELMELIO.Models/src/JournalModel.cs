/*
 * Extends the textbook model with periodical details: year, month, issue count, chief editor,
 * sponsor, publisher, unified number, publication date and WeChat account. Each property pairs a
 * private field with a setter that routes through the inherited SetProperty. Each also carries a
 * JSON key for Newtonsoft.Json and a Column attribute, and every string property also has a
 * MaxLength, all from the project's own attribute namespace. The class itself is tagged with a
 * Table attribute naming journal.
 */
using SELMELIO.Attributes;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using System.Windows;

namespace SELMELIO.Models
{
   [Table("journal")]
    public class JournalModel : TextbookModel
    {
       /// <summary>
       /// 统一刊号:扩展内容年份
       /// </summary>
        private string mPeriodicalYear;
        /// <summary>
        /// Year and month are strings capped at 8 characters, not numbers, so comparing or sorting
        /// them by value needs parsing first.
        /// </summary>
        [JsonProperty("per_year")]
        [Column("per_year")]
        [MaxLength(8)]
        public string PeriodicalYear
        {
            get { return mPeriodicalYear; }
            set { SetProperty(ref mPeriodicalYear, value); }
        }

        /// <summary>
        /// 统一刊号:扩展内容月份
        /// </summary>
        private string mPeriodicalMonth;
        [JsonProperty("per_month")]
        [Column("per_month")]
        [MaxLength(8)]
        public string PeriodicalMonth
        {
            get { return mPeriodicalMonth; }
            set { SetProperty(ref mPeriodicalMonth, value); }
        }

        /// <summary>
        /// 统一刊号:扩展内容期数
        /// </summary>
        private int mPeriodicalAmount;
        /// <summary>
        /// This is the only int property here and it has no MaxLength; if the JSON omits per_amount
        /// it keeps its default of 0.
        /// </summary>
        [JsonProperty("per_amount")]
        [Column("per_amount")]
        public int PeriodicalAmount
        {
            get { return mPeriodicalAmount; }
            set { SetProperty(ref mPeriodicalAmount, value); }
        }

        /// <summary>
        /// 主编
        /// </summary>
        private string mPeriodicalSatrap;

        /// <summary>
        /// Chief editor, sponsor and publisher share the widest cap in this class, 200 characters.
        /// </summary>
        [JsonProperty("per_satrap")]
        [Column("per_satrap")]
        [MaxLength(200)]
        public string PeriodicalSatrap
        {
            get { return mPeriodicalSatrap; }
            set { SetProperty(ref mPeriodicalSatrap, value); }
        }
        /// <summary>
        /// 主办单位
        /// </summary>
        private string mPeriodicalSponsor;
        [JsonProperty("per_sponsor")]
        [Column("per_sponsor")]
        [MaxLength(200)]
        public string PeriodicalSponsor
        {
            get { return mPeriodicalSponsor; }
            set { SetProperty(ref mPeriodicalSponsor, value); }
        }
        /// <summary>
        /// 出版单位
        /// </summary>
        private string mPeriodicalEditPublish;
        [JsonProperty("per_edit_pub")]
        [Column("per_edit_pub")]
        [MaxLength(200)]
        public string PeriodicalEditPublish
        {
            get { return mPeriodicalEditPublish; }
            set { SetProperty(ref mPeriodicalEditPublish, value); }
        }
        /// <summary>
        /// 统一刊号
        /// </summary>
        private string mPeriodicalUnifiedNum;
        [JsonProperty("per_unified_num")]
        [Column("per_unified_num")]
        [MaxLength(32)]
        public string PeriodicalUnifiedNum
        {
            get { return mPeriodicalUnifiedNum; }
            set { SetProperty(ref mPeriodicalUnifiedNum, value); }
        }

        /// <summary>
        /// 出版日期
        /// </summary>
        private string mPeriodicalPublicationDate;
        /// <summary>
        /// The publication date is free text of up to 32 characters, not a DateTime, so its format
        /// is whatever the source supplies.
        /// </summary>
        [JsonProperty("per_pub_date")]
        [Column("per_pub_date")]
        [MaxLength(32)]
        public string PeriodicalPublicationDate
        {
            get { return mPeriodicalPublicationDate; }
            set { SetProperty(ref mPeriodicalPublicationDate, value); }
        }

        /// <summary>
        /// 微信公众号
        /// </summary>
        private string mPeriodicalWechatID;
        /// <summary>
        /// Unlike every other property in this class, the JSON key and the column name differ here:
        /// wechat_id versus per_wechat_id.
        /// </summary>
        [JsonProperty("wechat_id")]
        [Column("per_wechat_id")]
        [MaxLength(32)]
        public string PeriodicalWechatID
        {
            get { return mPeriodicalWechatID; }
            set { SetProperty(ref mPeriodicalWechatID, value); }
        }   
    }
}

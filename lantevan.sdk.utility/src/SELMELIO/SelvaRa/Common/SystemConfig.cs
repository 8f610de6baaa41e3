namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The client's own settings sent with requests, kept encrypted by SystemConfigHelper.
    /// </summary>
    public class SystemConfig
    {
        public string VERSION { get; set; }

        public string CHANNEL_ID { get; set; }

        public string SERVERDATETIME { get; set; }

        public string USER { get; set; }

        public string TOKEN { get; set; }
    }
}

using System;

namespace SELMELIO.DataAnalytics.Utils
{
    /// <summary>
    /// One activity as it is sent to the server; the field names are the JSON keys.
    /// </summary>
    class FullActivityParam
    {
        public string uid;
        public string sub_uid;
        public string type;
        public string event_name;
        public string page;
        public string title;
        public string from;
        public string link;
        public DateTime action_time;
        public int hashcode;
        public string product_name;
        public string product_platform;
        public string product_version;
        public string product_channel;
        public string product_params;
        public string product_build;
        public string product_arch;
        public string scanner;
        public string custom_data;
        public string subkind;
        public string content;
    }
}

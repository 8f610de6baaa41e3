/*
 * Holds a user's profile as read from JSON by Newtonsoft.Json, with each property backed by a
 * private field and no checks or conversion. Properties without an attribute bind by their own
 * names, while role, resource, journal and pc are mapped explicitly, and IsAuditUser is left out
 * of JSON entirely.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SELMELIO.Utilities;
using SELMELIO.Attributes;

namespace lantevan.sdk.models
{
    public class Userattribute
    {
        /// <summary>
        /// Typed as object, so Newtonsoft.Json keeps whatever token arrives: a number or string as
        /// a primitive value, and an object or array as a JToken.
        /// </summary>
        private object _org_id;
        private string _zxxkc;
        private int _rkxd;
        private string _rkxdName;
        private int _role;
        private string _phone;
        private string _photo;
        private string _rname;
        private string _school;
        private string _sex;
        private string _ps;
        private string _pt;
        private bool _isAuditUser;
        private string _isResResourceDownload;
        private string _journal;
        private List<string> _interfaceList;

        public object org_id
        {
            get { return _org_id; }
            set { _org_id = value; }
        }

        public string zxxkc
        {
            get { return _zxxkc; }
            set { _zxxkc = value; }
        }

        /// <summary>
        /// Reads and writes the int field _rkxd, while the JSON key rkxd binds to the string
        /// property below. The two hold separate values.
        /// </summary>
        public int check_rkxd
        {
            get { return _rkxd; }
            set { _rkxd = value; }
        }

        public string rkxd
        {
            get { return _rkxdName; }
            set { _rkxdName = value; }
        }

        [JsonProperty("role")]
        public int role
        {
            get { return _role; }
            set { _role = value; }
        }

        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        public string photo
        {
            get { return _photo; }
            set { _photo = value; }
        }

        public string rname
        {
            get { return _rname; }
            set { _rname = value; }
        }

        public string school
        {
            get { return _school; }
            set { _school = value; }
        }

        public string sex
        {
            get { return _sex; }
            set { _sex = value; }
        }

        public string ps
        {
            get { return _ps; }
            set { _ps = value; }
        }

        public string pt
        {
            get { return _pt; }
            set { _pt = value; }
        }

        /// <summary>
        /// Ignored when reading and writing JSON, and its setter is private, so deserialization
        /// never sets it.
        /// </summary>
        [JsonIgnore]
        public bool IsAuditUser
        {
            get { return _isAuditUser; }
            private set { _isAuditUser = value; }
        }

        /// <summary>
        /// The resource and journal flags arrive as strings and are kept exactly as received.
        /// </summary>
        [JsonProperty("resource")]
        public string IsResourceDownload
        {
            get { return _isResResourceDownload; }
            set { _isResResourceDownload = value; }
        }

        [JsonProperty("journal")]
        public string IsJournalEnable
        {
            get { return _journal; }
            set { _journal = value; }
        }

        /// <summary>
        /// The pc key fills this list, and it stays null when that key is absent.
        /// </summary>
        [JsonProperty("pc")]
        public List<string> InterfaceList
        {
            get { return _interfaceList; }
            set { _interfaceList = value; }
        }

    }
}

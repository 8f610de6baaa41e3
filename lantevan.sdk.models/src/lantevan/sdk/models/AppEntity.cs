/*
 * Row model for the app_entity table, described through SELMELIO attributes: each Column attribute
 * names the stored column, appId is the primary key, and Default attributes declare fallbacks of 0
 * for appType, an empty string for data and 1 for isOfflineCanUse. XkList and XdList carry no
 * Column attribute, unlike the other properties, and sit beside the xk and xd strings.
 * IsOfflineCanUse also has a JsonProperty key, offLine, so the class can be filled from JSON too.
 * Clone builds a new instance and copies every property across.
 */
using System.Collections.Generic;
using SELMELIO.Attributes;
using Newtonsoft.Json;
namespace lantevan.sdk.models
{
    [Table("app_entity")]
    public class AppEntity
    {
        private string _appId;
        private int _version;
        private int _localVersion;
        private int _state;
        private string _path;
        private string _pubpath;
        private string _title;
        private string _exename;
        private string _device;
        private string _icon;
        private string _remark;
        private int _appType;
        private string _xk;
        private string _xd;
        private string _data;
        private List<string> _xkList;
        private List<string> _xdList;

        /// <summary>
        /// As the primary key, appId identifies the row, so two entities sharing an appId stand for
        /// the same record.
        /// </summary>
        [Column("appId")]
        [PrimaryKey]
        public string appId
        {
            get { return _appId; }
            set { _appId = value; }
        }
        /// <summary>
        /// version and localVersion are separate columns; nothing in this class compares or syncs
        /// them.
        /// </summary>
        [Column("version")]
        public int version
        {
            get { return _version; }
            set { _version = value; }
        }
        [Column("localVersion")]
        public int localVersion
        {
            get { return _localVersion; }
            set { _localVersion = value; }
        }
        [Column("state")]
        public int state
        {
            get { return _state; }
            set { _state = value; }
        }
        [Column("path")]
        public string path
        {
            get { return _path; }
            set { _path = value; }
        }
        [Column("pubpath")]
        public string pubpath
        {
            get { return _pubpath; }
            set { _pubpath = value; }
        }
        /// <summary>
        /// The attribute string, not the property name, gives the column name, so changing "Title"
        /// here points the property at a different column.
        /// </summary>
        [Column("Title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        [Column("exeName")]
        public string exeName
        {
            get { return _exename; }
            set { _exename = value; }
        }
        [Column("device")]
        public string device
        {
            get { return _device; }
            set { _device = value; }
        }
        [Column("icon")]
        public string icon
        {
            get { return _icon; }
            set { _icon = value; }
        }
        [Column("remark")]
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// The declared default matches the C# default, so a new instance already holds 0 here.
        /// </summary>
        [Default(0)]
        [Column("appType")]
        public int appType
        {
            get { return _appType; }
            set { _appType = value; }
        }
        [Column("xk")]
        public string xk
        {
            get { return _xk; }
            set { _xk = value; }
        }
        [Column("xd")]
        public string xd
        {
            get { return _xd; }
            set { _xd = value; }
        }
        /// <summary>
        /// Two attributes on one line; the declared default is an empty string, yet a newly
        /// constructed instance holds null in _data until assigned.
        /// </summary>
        [Column("data")][Default("")]
        public string data
        {
            get { return _data; }
            set { _data = value; }
        }



        /// <summary>
        /// Starts null and is not derived from xk; nothing here keeps this list and the xk string
        /// in step, and the same holds for XdList and xd.
        /// </summary>
        public List<string> XkList
        {
            get { return _xkList; }
            set { _xkList = value; }
        }

        public List<string> XdList
        {
            get { return _xdList; }
            set { _xdList = value; }
        }
        private int _isOfflineCanUse;
        /// <summary>
        /// The declared default is 1, but an instance made with new holds 0 here, since nothing in
        /// this class applies the attribute.
        /// </summary>
        [Default(1)]
        [Column("isOfflineCanUse")]
        [JsonProperty("offLine")]
        public int IsOfflineCanUse
        {
            get { return _isOfflineCanUse; }
            set { _isOfflineCanUse = value; }
        }


        /// <summary>
        /// Every property is copied one by one, so a property added to the class must also be added
        /// here or clones will silently lose it.
        /// </summary>
        public  AppEntity Clone()
        {
            AppEntity clone = new AppEntity();
            clone.appId = this.appId;
            clone.version = this.version;
            clone.localVersion = this.localVersion;
            clone.state = this.state;
            clone.path = this.path;
            clone.pubpath = this.pubpath;
            clone.Title = this.Title;
            clone.exeName = this.exeName;
            clone.device = this.device;
            clone.icon = this.icon;
            clone.remark = this.remark;
            clone.appType = this.appType;
            clone.xk = this.xk;
            clone.xd = this.xd;
            clone.data = this.data;
            // Only the references are copied: clone and original share the same list objects, so
            // adding to clone.XkList also changes this instance's list.
            clone.XkList = this.XkList;
            clone.XdList = this.XdList;
            clone.IsOfflineCanUse = this.IsOfflineCanUse;
            return clone;
        }
    }
}

using System;

namespace SELMELIO.DataAnalytics.Activity
{
    /// <summary>
    /// An activity with every field a tracker sends. The tracker fills the scanner, times and
    /// product fields; the caller fills the rest.
    /// </summary>
    public class FullActivity : BaseActivity
    {
        public string Uid { get; set; }

        public string SubUid { get; set; }

        public string Type { get; set; }

        public string EventName { get; set; }

        public string Page { get; set; }

        public string Title { get; set; }

        public string From { get; set; }

        public string Link { get; set; }

        public string CustomData { get; set; }

        public string SubKind { get; set; }

        public string Content { get; set; }

        public DateTime Timestamp { get; set; }

        public DateTime UpdateTimestamp { get; set; }

        public int Hashcode { get; set; }

        public string Scanner { get; set; }

        public string ProductName { get; set; }

        public string ProductVersion { get; set; }

        public string ProductPlatform { get; set; }

        public string ProductArch { get; set; }

        public string ProductBuild { get; set; }

        public string ProductChannel { get; set; }

        public string ProductParams { get; set; }

        public string PartnerUid { get; set; }

        /// <summary>
        /// Action id; sent as the event name.
        /// </summary>
        public string ActionId
        {
            get { return EventName; }
            set { EventName = value; }
        }

        /// <summary>
        /// What the action was done to; sent as the title.
        /// </summary>
        public string Passive
        {
            get { return Title; }
            set { Title = value; }
        }

        /// <summary>
        /// Where the action was started; sent as from.
        /// </summary>
        public string FromPos
        {
            get { return From; }
            set { From = value; }
        }

        /// <summary>
        /// Parameters of the action; sent as the custom data.
        /// </summary>
        public string Params
        {
            get { return CustomData; }
            set { CustomData = value; }
        }

        /// <summary>
        /// Kind of the action; sent as the type.
        /// </summary>
        public string ActionType
        {
            get { return Type; }
            set { Type = value; }
        }

        /// <summary>
        /// Group of the action; sent as the sub kind.
        /// </summary>
        public string GroupType
        {
            get { return SubKind; }
            set { SubKind = value; }
        }

        /// <summary>
        /// Outcome of the action; sent as the content.
        /// </summary>
        public string RetInfo
        {
            get { return Content; }
            set { Content = value; }
        }

        public string PassiveType { get; set; }
    }
}

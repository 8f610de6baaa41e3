namespace SELMELIO.DataAnalytics.GetStarting
{
    /// <summary>
    /// 埋点事件ID: the switches of a book's resources, marks and hot zones.
    /// </summary>
    public static class DesignATracker
    {
        public const string ResourceSwitchON = "ResourceSwitchON";
        public const string ResourceSwitchOFF = "ResourceSwitchOFF";
        public const string MarkON = "MarkON";
        public const string MarkOFF = "MarkOFF";
        public const string HotspotsON = "HotspotsON";
        public const string HotspotsOFF = "HotspotsOFF";

        /// <summary>
        /// 事件位置
        /// </summary>
        public static class FormPos
        {
            public const string HintBookBasicModule = "HintBookBasicModule";
            public const string HintBookHotspots = "HintBookHotspots";
            public const string AddHotspots = "AddHotspots";
        }
    }
}

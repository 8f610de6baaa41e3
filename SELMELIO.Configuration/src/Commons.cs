namespace SELMELIO.Configuration
{
    /// <summary>
    /// Settings shared by the programs, read from the store that <see cref="ConfigManager.Init"/>
    /// set, under "Commons.&lt;name&gt;".
    /// </summary>
    public class Commons
    {
        private static readonly Commons mInstance = new Commons();

        public static Commons Instance { get { return mInstance; } }

        /// <summary>
        /// The browser's remote debugging port; short.MinValue when unset, which lets the caller
        /// choose its own.
        /// </summary>
        public int CurrentHSPPort
        {
            get
            {
                var settings = ConfigManager.AppSettings;
                int port;
                var value = settings == null ? null : settings.GetValueOrDefault("Commons.CurrentHSPPort", null);
                return int.TryParse(value, out port) ? port : short.MinValue;
            }
        }
    }
}

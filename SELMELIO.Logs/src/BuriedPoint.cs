using System.Configuration;

namespace SELMELIO.Logs
{
    /// <summary>
    /// Whether usage tracking is on: "1" when appSettings BuriedPointEnabled is "1".
    /// </summary>
    public class BuriedPoint
    {
        public string Enabled
        {
            get { return ConfigurationManager.AppSettings["BuriedPointEnabled"] ?? "0"; }
        }
    }
}

namespace SELMELIO.DataAnalytics.Activity
{
    /// <summary>
    /// An action the user took, with the web request it made and the code that came back.
    /// </summary>
    public class EventActivity : FullActivity
    {
        /// <summary>
        /// Address of the request the action made; sent as the link.
        /// </summary>
        public string Request
        {
            get { return Link; }
            set { Link = value; }
        }

        public string RetCode { get; set; }
    }
}

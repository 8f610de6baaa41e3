/*
 * Meets the IScanner contract without scanning anything. The constructor keeps the name and config
 * as given, and the two properties return them. Start and Stop do nothing, so they can be called
 * in any order or more than once.
 */
namespace SELMELIO.DataAnalytics.Tracker
{
    internal class EmptyScanner : IScanner
    {
        public EmptyScanner(string name, ITrackerConfig config)
        {
            m_name = name;
            m_config = config;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public ITrackerConfig TrackerConfig
        {
            get
            {
                return m_config;
            }
        }

        public void Start()
        {
            // do nothing
        }

        public void Stop()
        {
            // do nothing
        }

        private readonly string  m_name;
        private readonly ITrackerConfig m_config;
    }
}

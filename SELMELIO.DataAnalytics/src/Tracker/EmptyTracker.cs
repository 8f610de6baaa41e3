/*
 * Meets the ITracker contract while discarding everything it receives. The constructor keeps the
 * name, the config and the two providers, and the four properties return them unchanged. Close,
 * NotifySync and both OnEvent overloads return without doing anything.
 */
using SELMELIO.DataAnalytics.Platform;

namespace SELMELIO.DataAnalytics.Tracker
{
    internal class EmptyTracker : ITracker
    {
        /// <summary>
        /// The arguments are stored without null checks, so a null argument only comes back later
        /// through the matching property.
        /// </summary>
        public EmptyTracker(string name,
                            ITrackerConfig config,
                            IEnvironmentProvider env,
                            IProductInfoProvider product)
        {
            m_name = name;
            m_environmentProvider = env;
            m_productInfoProvider = product;
            m_config = config;
        }

        #region Tracker Protocol

        public string Name
        {
            get { return m_name; }
        }

        public IProductInfoProvider ProductInfoProvider
        {
            get { return m_productInfoProvider; }
        }

        public ITrackerConfig TrackerConfig
        {
            get { return m_config; }
        }

        public IEnvironmentProvider EnvironmentProvider
        {
            get { return m_environmentProvider; }
        }

        #endregion

        #region ITracker Members

        /// <summary>
        /// Close releases nothing and leaves the instance usable, so OnEvent calls made after it
        /// still return normally.
        /// </summary>
        public void Close()
        {
            // do nothing
        }

        /// <summary>
        /// The activity is ignored, so nothing is recorded or sent for this event.
        /// </summary>
        public void OnEvent(SELMELIO.DataAnalytics.Activity.FullActivity activity)
        {
            // do nothing
        }

        public void OnEvent(SELMELIO.DataAnalytics.Activity.EventActivity activity)
        {
            // do nothing
        }

        public void NotifySync()
        {
            // do nothing
        }

        #endregion

        private readonly string m_name;
        private readonly IProductInfoProvider m_productInfoProvider;
        private readonly ITrackerConfig m_config;
        private readonly IEnvironmentProvider m_environmentProvider;
    }
}

/*
 * Exposes one lazily created shared instance that owns an upload helper and a download helper,
 * both built in the constructor and handed out through read-only properties.
 */
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.ZalreMex.Common
{
    public class SyncResourcesManager
    {
        #region Fields
        UpLoadHelper uploadhelper;
        DownloadHelper downloadhelper;
        #endregion
        #region Ctor
        private static SyncResourcesManager uniqueInstance; 
        private static object _lock = new object();
        public static SyncResourcesManager Instance
        {
            get
            {
                // The outer test skips the lock once the instance exists, and the inner test stops
                // two threads that both saw null from building two instances. The constructor
                // stays public, so separately constructed managers get their own helpers.
                if (uniqueInstance == null)
                {
                    lock (_lock)
                    {
                        if (uniqueInstance == null)
                            uniqueInstance = new SyncResourcesManager();
                    }
                }
                return uniqueInstance;
            }
        }
        #endregion

        public SyncResourcesManager()
        {
            uploadhelper = new UpLoadHelper();
            downloadhelper = new DownloadHelper();
        }

        public DownloadHelper LstDownloadUserRes
        {
            get { return downloadhelper; }
        }
        public UpLoadHelper LstUploadUserRes
        {
            get { return uploadhelper; }
        }
    }
}

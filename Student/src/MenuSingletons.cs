/*
 * Hands out the app's menu views and modules from static accessors. Plain user controls (main
 * view, bookshelf, authorize, my center, contact us, about, help) are created on first request
 * through double-checked locking on one shared lock object. Later calls return that same instance.
 * The page modules built on a BusinessUrl address (on-class, personal center, report, homework,
 * mission) are instead rebuilt on every call, and the static field is overwritten each time. The
 * on-class and mission modules also dispose the CefWebBrowser hosted in their wfhBrowser when they
 * unload.
 */
using Student.BusinessContext;
using Student.Entity;
using Xilium.CefGlue.WindowsForms;

namespace Student
{
    public class MenuSingletons
    { 
        /// <summary>
        /// One lock guards the creation of every lazily built control, so only one of them is
        /// constructed at a time.
        /// </summary>
        private static object _Singleton_Lock = new object();
        /// <summary>
        /// volatile makes a reference written inside the lock visible to the unlocked first null
        /// check on other threads, so a thread that passes that check sees the published control.
        /// </summary>
        private static volatile ucDigiBookShelf _BookShelf = null;
        private static volatile ucMainView _MainView = null;
        private static volatile OnClassModule _OnClassModule = null;
        private static PersonalCenterModule _PersonalCenterModule;
        private static MyReportModule _MyReportModule;
        private static HomeworkModule _HomeworkModule;
        private static MissionModule _MissionModule;
        private static ucAuthorize _ucAuthorize;
        private static volatile ucMyCenter _MyCenter = null;
        private static volatile ucContactUsNew _ContactUs = null;
        private static volatile ucAbout _About = null;
        private static volatile ucHelp _Help = null;
        private static System.Action ClassAction;

        public static ucMainView MainViewInstance()
        {
            // The first check skips the lock once the view exists; the second check, inside the
            // lock, stops two threads that both saw null from each building a view.
            if (_MainView == null)
            {
                lock (_Singleton_Lock)
                {
                    if (_MainView == null)
                    {
                        _MainView = new ucMainView();
                    }
                }
            }
            return _MainView;
        }

        public static ucDigiBookShelf DigiBookShelfInstance()
        {
            if (_BookShelf == null)
            {
                lock (_Singleton_Lock)
                {
                    if (_BookShelf == null)
                    {
                        _BookShelf = new ucDigiBookShelf();
                    }
                }
            }
            return _BookShelf;
        }

        public static OnClassModule OnClassModuleInstance()
        {
            // A new module is built on each call and replaces the previous one in the field;
            // callers that kept the old module still hold it.
            _OnClassModule = new OnClassModule(BusinessUrl.TaskBar, ClassAction);
            // The handler captures this local rather than the field. When an earlier module
            // unloads after a later call has replaced the field, it disposes its own browser, not
            // the newest one's.
            var module = _OnClassModule;
            module.Unloaded += (s, e) => {
                (module.wfhBrowser.Child as CefWebBrowser).Dispose();
            };
            return _OnClassModule;
        }

        public static PersonalCenterModule PersonalCenterModuleInstance()
        {
            _PersonalCenterModule = new PersonalCenterModule(BusinessUrl.PersonalInfo, ClassAction);
            return _PersonalCenterModule;
        }

        public static MyReportModule MyReportModuleInstance()
        {
            _MyReportModule = new MyReportModule(BusinessUrl.Report, ClassAction);
            return _MyReportModule;
        }

        public static HomeworkModule OnHomeworkModuleInstance()
        {
            _HomeworkModule = new HomeworkModule(BusinessUrl.QPHomworkWeb, ClassAction);
            return _HomeworkModule;
        }

        public static ucAuthorize ucAuthorizeInstance()
        {
            if (_ucAuthorize == null)
            {
                lock (_Singleton_Lock)
                {
                    if (_ucAuthorize == null)
                    {
                        _ucAuthorize = new ucAuthorize();
                    }
                }
            }
            return _ucAuthorize;
        }

        public static MissionModule OnMissionModuleInstance()
        {
            _MissionModule = new MissionModule(BusinessUrl.TaskCalendar, ClassAction);
            var module = _MissionModule;
            // Same disposal as the on-class module, except that any exception from it is caught
            // and ignored.
            module.Unloaded += (s, e) => {
                try
                {
                    (module.wfhBrowser.Child as CefWebBrowser).Dispose();
                }
                catch (System.Exception)
                {
                    
                }
            };
            return _MissionModule;
        }

        public static ucMyCenter MyCenterInstance()
        {
            if (_MyCenter == null)
            {
                lock (_Singleton_Lock)
                {
                    if (_MyCenter == null)
                    {
                        _MyCenter = new ucMyCenter();
                    }
                }
            }
            return _MyCenter;
        }

        public static ucContactUsNew ContactUsInstance()
        {
            if (_ContactUs == null)
            {
                lock (_Singleton_Lock)
                {
                    if (_ContactUs == null)
                    {
                        _ContactUs = new ucContactUsNew();
                    }
                }
            }
            return _ContactUs;
        }

        public static ucAbout AboutInstance()
        {
            if (_About == null)
            {
                lock (_Singleton_Lock)
                {
                    if (_About == null)
                    {
                        _About = new ucAbout();
                    }
                }
            }
            return _About;
        }

        public static ucHelp HelpInstance()
        {
            if (_Help == null)
            {
                lock (_Singleton_Lock)
                {
                    if (_Help == null)
                    {
                        _Help = new ucHelp();
                    }
                }
            }
            return _Help;
        }
    }
}

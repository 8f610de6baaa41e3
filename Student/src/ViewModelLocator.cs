namespace Student
{
    using Microsoft.Practices.ServiceLocation;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight;
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// <para>
    /// See http://www.mvvmlight.net/doc/viewmodellocator.cshtml
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        static ViewModelLocator()
        {
            // Must run before any GetInstance call, which is why it sits in the static
            // constructor.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // At design time DesignDataService is registered, so the designer never builds
            // DataService.
            if (ViewModelBase.IsInDesignModeStatic)
            {
                // Create design time view services and models
                SimpleIoc.Default.Register<IDataService, DesignDataService>();
            }
            else
            {
                // Create run time view services and models
                SimpleIoc.Default.Register<IDataService, DataService>();
            }
            // SimpleIoc returns one cached instance per type when no key is given, so each
            // property below always returns the same view model.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<LoginViewModel>();
            SimpleIoc.Default.Register<ucHelpViewModel>();
            SimpleIoc.Default.Register<NewStudentIDcardModel>();
        }

        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public LoginViewModel Login
        {
            get
            {
                return ServiceLocator.Current.GetInstance<LoginViewModel>();
            }
        }

        /// <summary>
        /// Because the instance is shared, ucHelpViewModel's constructor runs once and registers
        /// its message handler once.
        /// </summary>
        public ucHelpViewModel ucHelp
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ucHelpViewModel>();
            }
        } 
        public NewStudentIDcardModel ucNewStudentIDcard
        {
            get
            {
                return ServiceLocator.Current.GetInstance<NewStudentIDcardModel>();
            }
        }

        public static void Cleanup()
        {
        }
    }
}

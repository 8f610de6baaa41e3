// Stand-in for CommonServiceLocator 1.3 (namespace Microsoft.Practices.ServiceLocation), which no
// package registry serves: hands on to the served CommonServiceLocator 2.0.5, whose namespace is
// CommonServiceLocator and whose locator MvvmLight's SimpleIoc implements.
using CommonServiceLocator;

namespace Microsoft.Practices.ServiceLocation
{
    public static class ServiceLocator
    {
        public static IServiceLocator Current => CommonServiceLocator.ServiceLocator.Current;

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(newProvider);
        }
    }
}

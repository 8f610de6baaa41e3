using System;
using System.Reflection;

namespace SELMELIO.DataAnalytics.Platform
{
    /// <summary>
    /// Product facts taken from the program's entry assembly unless the program sets them.
    /// The organisation is sent as the partner uid.
    /// </summary>
    public class ProductInfoProvider : IProductInfoProvider
    {
        public ProductInfoProvider()
        {
            // The entry assembly can be null when the process was started from unmanaged code;
            // this library's assembly stands in then.
            var name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
            ProductName = name.Name;
            ProductVersion = name.Version.ToString();
            ProductBuild = name.Version.Build.ToString();
        }

        public string ActiveUser { get; set; }

        public string Organization { get; set; }

        public string ProductName { get; set; }

        public string ProductVersion { get; set; }

        public string ProductBuild { get; set; }

        public string ProductChannel { get; set; }

        public string ProductParams { get; set; }

        public string GetProductName() { return ProductName; }

        public string GetProductVersion() { return ProductVersion; }

        public string GetProductPlatform() { return Environment.OSVersion.Platform.ToString(); }

        /// <summary>
        /// Reports the process, not the OS: a 32-bit process on 64-bit Windows gives "x86".
        /// </summary>
        public string GetProductArch() { return Environment.Is64BitProcess ? "x64" : "x86"; }

        public string GetProductBuild() { return ProductBuild; }

        public string GetProductChannel() { return ProductChannel; }

        public string GetProductParams() { return ProductParams; }

        /// <summary>
        /// The partner uid is Organization, null until the program sets it.
        /// </summary>
        public string GetPartnerUid() { return Organization; }
    }
}

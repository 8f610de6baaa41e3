using System;
using System.Reflection;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Newtonsoft.Json;
using SELMELIO.Logs;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 插件程序类
    /// </summary>
    public class PluginHelper
    {
        private static CompositionContainer container;

        /// <summary>
        /// 加载插件
        /// </summary>
        /// <param name="pluginAssembly">插件程序集名称</param>
        public static bool LoadPlugin(string pluginAssembly)
        {
            try
            {
                // The executing assembly and the named plugin assembly are cataloged. Each call builds
                // a new container that replaces the previous one.
                var catalogs = new AggregateCatalog();
                catalogs.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
                container = new CompositionContainer(catalogs);
                // Exports the string under a contract name equal to its own value, so only an
                // import with that exact name receives it.
                container.ComposeExportedValue(pluginAssembly, pluginAssembly);
                // Added last, so a name that does not load still leaves the container and the export.
                catalogs.Catalogs.Add(new AssemblyCatalog(Assembly.Load(pluginAssembly)));
            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown, and true is returned in every case.
                LogHelper.Instance.Error(ex);
            }
            return true;
        }

        /// <summary>
        /// Satisfies the imports once.
        /// </summary>
        /// <param name="part">The part.</param>
        public static void SatisfyImportsOnce(object part)
        {
            try
            {
                // Does nothing until LoadPlugin has created a container.
                if (container != null)
                {
                    container.SatisfyImportsOnce(part);
                }
            }
            catch (Exception ex)
            {
                // 记录错误
                LogHelper.Instance.Error(ex);
            }
        }

    }
}

using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Xilium.CefGlue;

namespace SELMELIO.Cef
{
    /// <summary>
    /// This is an application supporting CefApp, which is running on renderer process.
    /// 
    /// Chromium supports multi-process architecture, meaning that browser is running 
    /// on two processes (at least).
    /// 
    /// One process is the main process: This manages user interactions on browser, such as open and goto, or make a switch tag and etc.
    /// The other process is the renderer process: This handles drawing pages. Formaly and CefApp, CefBrowserHandler, or CefClient can 
    /// work properly on this process.
    ///
    /// So, we need to be notified of launching and rendering events on the renderer process, what we have to do is to implment CefApp.
    /// </summary>
    public sealed class RenderProcessApp: CefApp
    {
        /// <summary>
        /// Filled by MEF composition in <see cref="SettingSubHandlers"/>.
        /// </summary>
        [ImportMany(typeof(RenderProcessHandler))]
        private List<RenderProcessHandler> renderHandlers;
        private InternalRenderProcessHandler internalHanlder;

        public RenderProcessApp()
        {
            SettingSubHandlers();
        }

        /// <summary>
        /// This method sets subhandler from MEF: every RenderProcessHandler exported (as
        /// [Export(typeof(RenderProcessHandler))]) by an assembly in this assembly's folder.
        /// </summary>
        internal void SettingSubHandlers()
        {
            using (var catalog = new DirectoryCatalog(System.IO.Path.GetDirectoryName(typeof(RenderProcessApp).Assembly.Location)))
            {
                using (var container = new CompositionContainer(catalog))
                {
                    container.SatisfyImportsOnce(this);
                }
            }
            this.internalHanlder = new InternalRenderProcessHandler { SubHandlers = renderHandlers ?? new List<RenderProcessHandler>() };
        }

        /// <summary>
        /// The handler that hands the renderer callbacks on to the sub handlers.
        /// </summary>
        protected override CefRenderProcessHandler GetRenderProcessHandler()
        {
            return this.internalHanlder;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Xilium.CefGlue;

namespace SELMELIO.Cef
{
    /// <summary>
    /// This is a base class, if you want run something on renderer process, extend this class.
    /// </summary>
    public class RenderProcessHandler
    {
        /// <summary>
        /// init a renderer thread.
        /// We don't much care about this method.
        /// </summary>
        /// <param name="extraInfo">Some additional data you want to send to the renderer. </param>
        public virtual void OnRenderThreadCreated(CefListValue extraInfo) { }

        /// <summary>
        /// This method works when GetJs method works.
        /// </summary>
        public virtual void OnWebKitInitialized() { }

        /// <summary>
        /// Returns a dictionary contains equav to JS functions which you want to accept from a browser side.
        /// If you do not want to pull anything from the boader, just return an emtpy dictionary.
        /// </summary>
        /// <returns>Mapping of JS function names and functions in type of System.Delegate.</returns>
        protected virtual Dictionary<string, Object> GetJsFunctions() { return null; }

        /// <summary>
        /// Returns a dictionary contains JS function binded parameters functions which you want
        ///  to acceppt from a browser side.
        /// This method is not used sometime.
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, object[]> GetMultiJsFunctions() { return null; }

        /// <summary>
        /// process data from the browser but this is just for binded method with calling the GetJs function.
        /// </summary>
        /// <param name="dataFromBrowser">The data which the browser process sent to.</param>
        protected virtual void ProcessBrowserData(string dataFromBrowser) { }

    }
}

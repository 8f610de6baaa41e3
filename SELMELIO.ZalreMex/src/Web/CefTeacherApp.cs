using Xilium.CefGlue;

namespace SELMELIO.ZalreMex.Web {
    /// <summary>
    /// The same instance is given to ExecuteProcess and Initialize, so subprocesses also get the
    /// render handler.
    /// </summary>
    public sealed class CefTeacherApp : CefApp {
        private CefRenderProcessHandler _renderProcessHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="CefTeacherApp"/> class.
        /// </summary>
        public CefTeacherApp() {
            _renderProcessHandler = new TeacherRenderProcessHandler();
        }

        /// <summary>
        /// Called before command line processing.
        /// </summary>
        /// <param name="processType">The process type.</param>
        /// <param name="commandLine">The command line.</param>
        protected override void OnBeforeCommandLineProcessing(string processType, CefCommandLine commandLine) {
            // An empty processType is the browser process; only there is GPU work kept in-process.
            if(string.IsNullOrEmpty(processType)) {
                commandLine.AppendSwitch("in-process-gpu");
            }
        }

        /// <summary>
        /// Returns the handler for functionality specific to the render process.
        /// This method is called on multiple threads in the render process.
        /// </summary>
        protected override CefRenderProcessHandler GetRenderProcessHandler() {
            // A single shared handler is returned for every call, across threads.
            return _renderProcessHandler;
        }
    }
}

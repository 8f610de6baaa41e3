using System;
using System.Linq;
using SELMELIO.Cef;
using Xilium.CefGlue;

namespace BrivenexHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // CEF starts this program again for its sub-processes (renderer, GPU...): they run
            // CEF with the render handlers, among them the courseware pages' JS bridge.
            if (args.Any(a => a.StartsWith("--type=")))
            {
                CefRuntime.Load();
                return CefRuntime.ExecuteProcess(new CefMainArgs(args), new RenderProcessApp());
            }
            return new App().Run();
        }
    }
}

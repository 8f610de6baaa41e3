using System;
using SELMELIO.Cef;

namespace BrivenexHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // CEF starts this program again for its sub-processes (renderer, GPU...): they run
            // CEF with the render handlers, among them the courseware pages' JS bridge.
            int subProcessExit = BrowserProcessStartHelper.ExecuteSubProcess(args);
            return subProcessExit >= 0 ? subProcessExit : new App().Run();
        }
    }
}

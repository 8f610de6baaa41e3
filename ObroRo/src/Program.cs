using System;
using System.Windows;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Diagnostics;

namespace ObroRo
{
    static class Program
    {
        // Arg 0 = Call

        [STAThread]
        [HandleProcessCorruptedStateExceptions, SecurityCritical()]
        static int Main(string[] args)
        {

            try
            {

                // With no arguments the process breaks into an attached debugger and exits with
                // code 1.
                if (args.Length == 0)
                {
                    Debugger.Break();
                    return 1;
                }
                // Only the exact, case-sensitive keyword "OpenObroRo" starts the WPF app; any
                // other argument exits with code 0.
                if ((args[0] == "OpenObroRo"))
                {
                    App.Main();
                }
                Environment.Exit(0);
            }
            catch (Exception)
            {
                // Any exception ends the process with exit code 1.
                Environment.Exit(1);
                return 1;
            }
            return 0;

        }
    }
}

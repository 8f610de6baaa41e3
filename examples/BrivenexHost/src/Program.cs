using System;

namespace BrivenexHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            new App().Run();
        }
    }
}

using System;
using System.Diagnostics;
using System.Reflection;

namespace Rostrum.Util
{
    public class SystemHelper
    {
        /// <summary>
        /// What the web pages are told of the client (the Analyse-Agent parameter): the platform,
        /// the operating system and the program's version.
        /// </summary>
        public static object Agent
        {
            get
            {
                Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                return new
                {
                    platform = "PC",
                    os = Environment.OSVersion.VersionString,
                    version = FileVersionInfo.GetVersionInfo(program.Location).ProductVersion
                };
            }
        }
    }
}

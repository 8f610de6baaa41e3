using System.Reflection;

// The version service's source number (LoginApi.GetVersionInfoNew reads it from Student.exe).
[assembly: AssemblyConfiguration("10")]

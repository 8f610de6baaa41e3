using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Text;
using SELMELIO.Utilities;
using Xunit;

namespace SELMELIO.Utilities.Tests
{
    public class HelperTests
    {
        [Fact]
        public void RetryRunsAgainAfterAFailure()
        {
            int calls = 0;
            Assert.Equal(7, RetryHelper.On(() => { if (++calls < 2) throw new IOException(); return 7; }));
            Assert.Equal(2, calls);

            // The last failure is rethrown by the generic form and swallowed by the void form.
            calls = 0;
            Assert.Throws<IOException>(() => RetryHelper.On<int>(() => { calls++; throw new IOException(); }, 3));
            Assert.Equal(3, calls);
            calls = 0;
            RetryHelper.On(() => { calls++; throw new IOException(); });
            Assert.Equal(2, calls);
        }

        [Fact]
        public void StartsAProcessAndKillsItByName()
        {
            string name = "utsleep" + Process.GetCurrentProcess().Id % 10000;
            string exe = Path.Combine(ZipHelperTests.NewDir(), name);
            File.Copy("/bin/sleep", exe);
            Process.Start("chmod", "+x " + exe).WaitForExit();

            Process process = ProcessHelper.StartWithoutWindow(exe, "30", "", Path.GetDirectoryName(exe));
            Assert.NotNull(process);
            Assert.Null(ProcessHelper.Start(exe + ".missing"));

            Assert.True(ProcessHelper.DeleteProcessByName(name));
            Assert.True(process.WaitForExit(5000));
        }

        [Fact]
        public void GuessesUnicodeAndShortOrCutFilesWithoutThrowing()
        {
            string dir = ZipHelperTests.NewDir();
            string unicode = Path.Combine(dir, "u.txt"), bomOnly = Path.Combine(dir, "b.txt"), cut = Path.Combine(dir, "c.txt");
            File.WriteAllText(unicode, "中文", Encoding.Unicode);
            File.WriteAllBytes(bomOnly, new byte[] { 0xFF, 0xFE });
            File.WriteAllBytes(cut, new byte[] { 0x63, 0x61, 0x66, 0xE9 });

            Assert.Equal(Encoding.Unicode, EncodingTypeHelper.GetType(unicode));
            Assert.Equal(Encoding.Unicode, EncodingTypeHelper.GetType(bomOnly));
            Assert.Equal(Encoding.Default, EncodingTypeHelper.GetType(cut));
        }

        public class PluginPart
        {
            [Import("plugin.dll")]
            public string Plugin { get; set; }
        }

        [Fact]
        public void LoadedPluginSatisfiesImports()
        {
            var part = new PluginPart();
            PluginHelper.LoadPlugin("plugin.dll");
            PluginHelper.SatisfyImportsOnce(part);
            Assert.Equal("plugin.dll", part.Plugin);
        }
    }
}

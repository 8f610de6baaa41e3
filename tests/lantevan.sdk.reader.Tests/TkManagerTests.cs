using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using lantevan.sdk.utility.Common;
using Xunit;

namespace lantevan.sdk.reader.Tests
{
    /// <summary>
    /// The signature the reader appends to an online media address (TkManager.AppendTokenInfo).
    /// </summary>
    public class TkManagerTests
    {
        [Fact]
        public void AnAddressIsSignedWithItsAppIdAndTheSecretKey()
        {
            string signed = TkManager.AppendTokenInfo("http://127.0.0.1/res/av?resId=r1");

            Match m = Regex.Match(signed, @"^http://127\.0\.0\.1/res/av\?resId=r1&sign=([0-9a-f]{32})&appId=(w[0-9a-f]{32}\d+)$");
            Assert.True(m.Success, signed);
            using (var md5 = MD5.Create())
            {
                string expected = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes("appId=" + m.Groups[2].Value + "&secretKey=" + TkManager.SecretKey)).Select(b => b.ToString("x2")));
                Assert.Equal(expected, m.Groups[1].Value);
            }

            // Without a query the signature starts one; no address is left as it is.
            Assert.StartsWith("http://127.0.0.1/res?sign=", TkManager.AppendTokenInfo("http://127.0.0.1/res"));
            Assert.Equal(string.Empty, TkManager.AppendTokenInfo(string.Empty));
        }
    }
}

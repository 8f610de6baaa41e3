using System.IO;
using System.Reflection;
using lantevan.sdk.reader.Common;
using Xilium.CefGlue;
using Xunit;

namespace lantevan.sdk.reader.Tests
{
    /// <summary>The page background that an embedded H5 resource gets from a local file.</summary>
    public class CustomRequestHandlerTests
    {
        private class Handler : CustomRequestHandler
        {
            public CefResourceRequestHandler ForRequest(CefRequest request)
            {
                bool disableDefaultHandling = false;
                return GetResourceRequestHandler(null, null, request, false, false, "", ref disableDefaultHandling);
            }
        }

        [Fact]
        public void ThePagesBackgroundImageIsServedFromTheLocalFile()
        {
            var bg = Path.GetTempFileName();
            File.WriteAllBytes(bg, new byte[] { 1, 2, 3 });
            var request = new CefRequest { Url = "http://page/images/bg.png", ResourceType = CefResourceType.Image };
            using (var handler = new Handler { BgFilePath = bg })
            {
                var perRequest = handler.ForRequest(request);

                Assert.NotNull(perRequest);
                var resource = typeof(CefResourceRequestHandler).GetMethod("GetResourceHandler", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(perRequest, new object[] { null, null, request }) as CefDefaultResourceHandler;
                Assert.Equal(new byte[] { 1, 2, 3 }, resource.Data);
                Assert.Equal("image/png", resource.MimeType);
            }
        }
    }
}

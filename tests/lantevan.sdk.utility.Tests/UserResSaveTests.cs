using System.Configuration;
using System;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using Xunit;

namespace lantevan.sdk.utility.Tests
{
    public class UserResSaveTests : IClassFixture<LocalServer>
    {
        private readonly LocalServer mServer;
        private string mResList = string.Empty;

        public UserResSaveTests(LocalServer server)
        {
            mServer = server;
            ConfigurationManager.AppSettings["WebServerUrl"] = mServer.Url;
            // The server takes the record unless its title is "refused".
            mServer.Handlers["/resuser/save.json"] = c =>
            {
                // The body is form-encoded, so '+' goes back to a space before unescaping; doing
                // it after would also turn an escaped '+' into a space. The whole decoded body is
                // kept for the assertions.
                mResList = Uri.UnescapeDataString(System.Text.Encoding.UTF8.GetString(LocalServer.ReadBody(c)).Replace('+', ' '));
                // Any body containing "refused" gets code "500", which the test expects
                // UpdSvrUserData to report as false.
                LocalServer.Write(c, mResList.Contains("refused") ? "{\"_APP_RESULT_OPT_CODE\":\"500\"}" : "{\"_APP_RESULT_OPT_CODE\":\"110\"}");
            };
        }

        [Fact]
        public void UserResourceRecordIsSavedOnTheServer()
        {
            Assert.True(UserResourcesManager.Instance.UpdSvrUserData(new UserResourceModel { ID = "r1", Title = "ggb" }));
            Assert.Contains("\"r1\"", mResList);

            Assert.False(UserResourcesManager.Instance.UpdSvrUserData(new UserResourceModel { ID = "r2", Title = "refused" }));
        }
    }
}

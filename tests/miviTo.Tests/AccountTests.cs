using System;
using System.Collections.Generic;
using System.Linq;
using lantevan.sdk.sdkContext;
using SELMELIO.LantevanLr.Common;
using SELMELIO.LantevanUtility;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;
using Xunit;

namespace miviTo.Tests
{
    /// <summary>
    /// The shell's sign-in through the SDK, the token-expiry rule its requests rest on, the
    /// captcha drawing, the saved login and the channel's file servers, against the account
    /// server on 127.0.0.1. (The account calls themselves sit in view models that hold WPF types,
    /// so Mono can't load them.)
    /// </summary>
    public class AccountTests : IClassFixture<AccountServer>
    {
        private readonly AccountServer mServer;

        public AccountTests(AccountServer server)
        {
            mServer = server;
        }

        [Fact]
        public void TheSdkSignsInTheAuthorisedUserAndSignsOut()
        {
            CommonParamter.Instance.ClientId = "channel-3";

            Assert.Equal(0, SDKContext.Instance.Login("code-9", "teacher1"));
            Assert.True(CommonParamter.Instance.IsLogin);
            Assert.Equal("teacher1", CommonParamter.Instance.LoginUserId);
            Assert.Equal("code-9", CommonParamter.Instance.AccToken.Token);
            Assert.Equal("channel-3", CommonParamter.Instance.AccToken.ClientId);
            Assert.False(CommonParamter.Instance.IsBindPhone);
            Assert.NotNull(CommonParamter.Instance.OrgsPath);

            SDKContext.Instance.Logout();
            Assert.False(CommonParamter.Instance.IsLogin);
            Assert.Null(CommonParamter.Instance.AccToken);
            Assert.Equal(1, SDKContext.Instance.Login("", "teacher1"));
            Assert.False(CommonParamter.Instance.IsLogin);
        }

        [Fact]
        public void ARefusedTokenTellsTheShellOnceUntilTheNextLogin()
        {
            int told = 0;
            EventHandler handler = (s, e) => told++;
            SDKContext.Instance.WhenTokenInvalidHandler += handler;
            try
            {
                Assert.Equal(0, SDKContext.Instance.Login("code-1", "teacher1"));
                mServer.Replies["/app/saas/user/bindPhone.json"] = "{\"statusCode\":\"501096\",\"msg\":\"Token验证失败\"}";
                mServer.Replies["/app/saas/user/sendSmsCode.json"] = "{\"statusCode\":\"500110\"}";
                var form = new Dictionary<string, string> { { "phone", "x" } };

                HttpHelper.HttpPost(AppConstants.SERVER_PERSONAL_HOST + "app/saas/user/sendSmsCode.json", form, null, "k", true);
                Assert.False(SdkConstants.IsTokenInvalid);
                HttpHelper.HttpPost(AppConstants.SERVER_PERSONAL_HOST + "app/saas/user/bindPhone.json", form, null, "k", true);
                HttpHelper.HttpPost(AppConstants.SERVER_PERSONAL_HOST + "app/saas/user/bindPhone.json", form, null, "k", true);
                Assert.True(SdkConstants.IsTokenInvalid);
                Assert.Equal(1, told);

                Assert.Equal(0, SDKContext.Instance.Login("code-2", "teacher1"));
                Assert.False(SdkConstants.IsTokenInvalid);
                HttpHelper.HttpPost(AppConstants.SERVER_PERSONAL_HOST + "app/saas/user/bindPhone.json", form, null, "k", true);
                Assert.Equal(2, told);
            }
            finally
            {
                SDKContext.Instance.WhenTokenInvalidHandler -= handler;
            }
        }

        [Fact]
        public void TheCaptchaTheServerGaveIsDrawnAndIsTheCodeToType()
        {
            var helper = new ValidCodeHelper(4, ValidCodeHelper.CodeType.All);

            Assert.NotNull(helper.CreateCheckCodeImage("K7pQ"));
            Assert.Equal("K7pQ", helper.CheckCode);
            Assert.Null(new ValidCodeHelper(4, ValidCodeHelper.CodeType.All).CreateCheckCodeImage(""));
        }

        [Fact]
        public void TheSavedLoginComesBackForTheAutoLoginAndIsForgotten()
        {
            var helper = new LoginHelper();
            helper.SaveLoginInfo("teacher1", "pw-1", true);

            Assert.Equal(new[] { "teacher1", "pw-1", "True" }, helper.GetLoginInfoFromLocal());
            helper.SaveLoginInfo("teacher1", "p&w%26", true);
            Assert.Equal(new[] { "teacher1", "p&w%26", "True" }, helper.GetLoginInfoFromLocal());

            helper.DeleteLoginFile();
            Assert.Null(helper.GetLoginInfoFromLocal());
        }

        [Fact]
        public void TheChannelsFileServersAreKeptByTheirFlag()
        {
            mServer.Replies["/app/saas/user/getDevice.json"] = "{\"statusCode\":\"500110\",\"data\":[{\"host\":\"files.local\",\"port\":8081,\"root_url\":\"/f\",\"device_flag\":4},{\"Bucket\":\"b\",\"EndPoint\":\"oss.local\",\"service_type\":2,\"device_flag\":4}]}";

            new ConstDatasHelper().GetDeviceList("channel-3");

            var devices = RequestUrls.ResourceUploaderDevices;
            Assert.Contains(devices, d => d.Host == "files.local");
            Assert.Equal("http://b.oss.local", SELMELIO.SelvaRa.Common.ExplorerHelper.CreateAliyunWebSrvUrl(devices.Last(d => d.Bucket == "b")));
            Assert.Contains("http://files.local:8081/f", RequestUrls.ResourceUploaderSrvUrls);
        }
    }
}

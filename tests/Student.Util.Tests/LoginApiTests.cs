using Newtonsoft.Json.Linq;
using Student.BusinessContext;
using Student.Entity;
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Xunit;
using Engine = Student.Util.HttpEngine.HttpEngine;

namespace Student.Util.Tests
{
    public class LoginApiTests : IDisposable
    {
        private readonly LocalApi api = new LocalApi();

        public LoginApiTests()
        {
            BusinessUrl.WebServerUrl = api.Root;
            // No interceptor, so only what each login call sets itself reaches the server.
            HttpUtil.Interceptor = null;
            GlobalData.User = null;
        }

        public void Dispose() { api.Dispose(); }

        [Fact]
        public void PasswordLogin_SendsHashedPasswordAndTakesTokenFromHeader()
        {
            // The third argument is the token header the server returns.
            api.Answer("/auth/login", "{\"code\":200,\"data\":{}}", "t-1");
            Assert.True(Engine.loginApi.Login("stu", "pass1234", "ab12", "cap-1", out string token, out string msg));
            Assert.Equal(("t-1", ""), (token, msg));
            JObject body = JObject.Parse(api.Single("/auth/login").Body);
            // The password is sent hashed, not as typed. appId names the student application.
            Assert.Equal("stu|b4af804009cb036a4ccdc33431ef9ac9|ab12|cap-1|system-application-student",
                string.Join("|", body["username"], body["password"], body["captcha"], body["captchaId"], body["appId"]));
        }

        [Fact]
        public void PasswordLogin_RefusedOrUnanswered_GivesReasonAndNoToken()
        {
            // Refused by the server: its message comes back.
            api.Answer("/auth/login", "{\"code\":1001,\"message\":\"密码错误\"}", "t-x");
            Assert.False(Engine.loginApi.Login("stu", "bad", "ab12", "cap-1", out string token, out string msg));
            // A refusal gives no token, even when the reply carries one in its header.
            Assert.Equal(("", "密码错误"), (token, msg));

            // An error status without a body, and no server at all, still give a reason, since
            // the callers take an empty message for success.
            api.Answer("/auth/login", "", null, 500);
            Assert.False(Engine.loginApi.Login("stu", "bad", "ab12", "cap-1", out token, out msg));
            Assert.NotEmpty(msg);
            // With the listener closed nothing answers on the port, so the request fails to
            // connect.
            api.Dispose();
            Assert.False(Engine.loginApi.Login("stu", "bad", "ab12", "cap-1", out token, out msg));
            Assert.NotEmpty(msg);
        }

        [Fact]
        public void QRCodeLogin_SendsOpenIdForWechatOnly()
        {
            api.Answer("/auth/login/qrcode", "{\"code\":200,\"data\":{}}", "t-3");
            Assert.True(Engine.loginApi.QRCodeLoginGetToken("wechat_web", "k1", "o1", out string token, out string msg));
            Assert.Equal("t-3", token);
            Assert.True(Engine.loginApi.QRCodeLoginGetToken("qq_web", "k2", "o2", out token, out msg));
            var bodies = api.Requests.ConvertAll(r => JObject.Parse(r.Body));
            Assert.Equal(("k1", "o1"), ((string)bodies[0]["tokenId"], (string)bodies[0]["openId"]));
            // openId is sent only for wechat_web. For qq_web it is absent from the body.
            Assert.Equal(("k2", null), ((string)bodies[1]["tokenId"], (string)bodies[1]["openId"]));
        }

        [Fact]
        public void PartnerLogin_FindsPartnerThenTakesUserFromBodyAndTokenFromHeader()
        {
            api.Answer("/partner/find", "{\"code\":200,\"data\":{}}");
            api.Answer("/partner/login", "{\"code\":200,\"data\":\"u5\"}", "t-5");
            Assert.True(LoginApi.FindPartner("p1", out string msg));
            // The partner id goes in the query string.
            Assert.Equal("?partnerId=p1", api.Single("/partner/find").Query);
            Assert.True(LoginApi.ThirdpartyLogin("p1", "code-1", out string userid, out string token, out msg));
            // The user id comes from the data field, the token from the reply header.
            Assert.Equal(("u5", "t-5"), (userid, token));
            Assert.Equal("code-1", (string)JObject.Parse(api.Single("/partner/login").Body)["authorizedCode"]);

            api.Answer("/partner/find", "{\"code\":404,\"message\":\"无此合作方\"}");
            Assert.False(LoginApi.FindPartner("p2", out msg));
            Assert.Equal("无此合作方", msg);
        }

        [Fact]
        public void ProfileFetch_UsesGivenTokenWhileOtherCallsCarryTheUsers()
        {
            // With the interceptor on, every call except the profile fetch carries the signed-in
            // user's token.
            StudentContext.SetHttpInterceptor();
            GlobalData.User = new StudentAccount { Uuid = "u1", Token = "t-user" };
            api.Answer("/auth/userinfo", "{\"code\":200,\"data\":{\"uuid\":\"u2\",\"realName\":\"李华\"}}");
            api.Answer("/user/info", "{\"code\":200,\"data\":{\"uuid\":\"u1\",\"avatarUrl\":\"a.png\"}}");

            Assert.True(Engine.loginApi.GetLoginInfo("t-new", out StudentAccount account, out string msg));
            // The given token is put on the returned account.
            Assert.Equal(("u2", "李华", "t-new"), (account.Uuid, account.RealName, account.Token));
            // The fetch sends the token it is given, not the signed-in user's token.
            Assert.Equal("t-new", api.Single("/auth/userinfo").Token);

            Assert.True(new AuthApi().QueryUserInfo("u1", out account, out msg));
            Assert.Equal("a.png", account.AvatarUrl);
            LocalApi.Req req = api.Single("/user/info");
            Assert.Equal(("t-user", "?userId=u1"), (req.Token, req.Query));
        }

        [Fact]
        public void VersionCheck_SendsStudentExeSourceNumberAndReturnsReply()
        {
            // Student.exe beside the program carries its source number as AssemblyConfiguration.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Built only when absent, and left in the output folder for later runs.
            if (!File.Exists(Path.Combine(dir, "Student.exe")))
            {
                AssemblyBuilder exe = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Student"), AssemblyBuilderAccess.Save, dir);
                // This value, 12, must come back in the query as sourceNumber=12.
                exe.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyConfigurationAttribute).GetConstructor(new[] { typeof(string) }), new object[] { "12" }));
                exe.DefineDynamicModule("Student.exe", "Student.exe");
                exe.Save("Student.exe");
            }
            string reply = "{\"code\":200,\"data\":{\"downloadMes\":[{\"downloadLink\":\"http://127.0.0.1/s.exe\"}]}}";
            api.Answer("/version/latest", reply);
            Assert.True(Engine.loginApi.GetVersionInfoNew(out string json));
            // The reply is returned unchanged as raw JSON.
            Assert.Equal(reply, json);
            LocalApi.Req req = api.Single("/version/latest");
            // Sent by POST, with all parameters in the query.
            Assert.Equal(("POST", "?sourceNumber=12&terminalType=PC&platform=学生端"), (req.Method, req.Query));

            api.Answer("/version/latest", "", null, 503);
            // An error status makes the check fail.
            Assert.False(Engine.loginApi.GetVersionInfoNew(out json));
        }

        [Fact]
        public void Captcha_GivesImageAndIdOrTheReason()
        {
            api.Answer("/auth/captcha", "{\"code\":200,\"data\":{\"imageString\":\"iVBO\",\"captchaId\":\"cap-9\"}}");
            Assert.True(Engine.loginApi.GetVerifyCode(out VerifyCode code, out string msg));
            Assert.Equal(("iVBO", "cap-9"), (code.ImageString, code.CaptchaId));

            api.Answer("/auth/captcha", "{\"code\":500,\"message\":\"服务繁忙\"}");
            Assert.False(Engine.loginApi.GetVerifyCode(out code, out msg));
            Assert.Equal("服务繁忙", msg);
        }

        [Fact]
        public void NewStudent_SwitchShowsTheButtonAndItsLoginCodesTellPhoneBinding()
        {
            api.Answer("/newstudent/switch", "{\"code\":200}");
            Assert.True(LoginApi.ShowButton(out string msg));
            api.Answer("/newstudent/switch", "{\"code\":403,\"message\":\"未开放\"}");
            Assert.False(LoginApi.ShowButton(out msg));

            // 1004/1005 sign in with the phone bound, 1006 without; the reply's status is not read.
            api.Answer("/newstudent/login", "{\"code\":1006}", "t-6", 400);
            Assert.True(LoginApi.NewUserLogin("cap-1", "enc", out int code, out string bindPhone, out string token, out msg));
            // Code 1006 gives bindPhone "0". Code 1004 gives "1".
            Assert.Equal((1006, "0", "t-6"), (code, bindPhone, token));
            JObject sent = JObject.Parse(api.Single("/newstudent/login").Body);
            // type=1 goes in the query. The captcha id and the data go in the body.
            Assert.Equal(("?type=1", "cap-1", "enc"), (api.Single("/newstudent/login").Query, (string)sent["captchaId"], (string)sent["data"]));
            api.Answer("/newstudent/login", "{\"code\":1004}", "t-4");
            Assert.True(LoginApi.NewUserLogin("cap-1", "enc", out code, out bindPhone, out token, out msg));
            Assert.Equal(("1", "t-4"), (bindPhone, token));
            // Code 200 is not one of the login codes, so this counts as refused and no token comes
            // back.
            api.Answer("/newstudent/login", "{\"code\":200,\"message\":\"身份证号错误\"}", "t-x");
            Assert.False(LoginApi.NewUserLogin("cap-1", "enc", out code, out bindPhone, out token, out msg));
            Assert.Equal(("身份证号错误", ""), (msg, token));
        }

        [Fact]
        public void SmsRequest_GivesBusinessCodeAlsoWhenRefused()
        {
            api.Answer("/auth/sms", "{\"code\":200,\"data\":null}");
            Assert.True(Engine.loginApi.SendSMS("13800000000", out string msg, out string code));
            // The business code comes back as text, also on success.
            Assert.Equal("200", code);
            Assert.Equal("13800000000", (string)JObject.Parse(api.Single("/auth/sms").Body)["number"]);

            api.Answer("/auth/sms", "{\"code\":1002,\"message\":\"发送过于频繁\"}");
            Assert.False(Engine.loginApi.SendSMS("13800000000", out msg, out code));
            // On refusal both the code and the message come back.
            Assert.Equal(("1002", "发送过于频繁"), (code, msg));
        }
    }
}

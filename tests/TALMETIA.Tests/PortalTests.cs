using System;
using System.Security.Cryptography;
using System.Text;
using lantevan.sdk.sdkContext;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using TALMETIA.Mellara;
using Xunit;

namespace TALMETIA.Tests
{
    /// <summary>
    /// The textbook portal's calls (Mellara.CU) against the portal on 127.0.0.1: the signed access
    /// token and its reuse, the user's login and authorisation code (which sign the SDK in), a
    /// refused login, the activation code and its status, and the version.
    /// </summary>
    public class PortalTests : IClassFixture<PortalServer>
    {
        /// <summary>
        /// These ids are the path segments after "/api/" that the server keys its replies, forms
        /// and tokens by.
        /// </summary>
        private const string TokenApi = "5e4cd2348c010";
        private const string VersionApi = "5e673192073d8";
        private const string CodeApi = "5e581c16c455a";
        private const string CodeStatusApi = "5e581c3790ee8";
        private const string LoginApi = "5e4cd2bfe13e3";
        private const string AuthCodeApi = "5e4d1d8378706";

        private readonly PortalServer mServer;

        /// <summary>
        /// xUnit builds a new instance for each test, so the app id and secret are reset each time.
        /// The PortalServer fixture, and any reply in it, is shared by every test of the class.
        /// </summary>
        public PortalTests(PortalServer server)
        {
            mServer = server;
            AppConstants.APP_ID = "app-1";
            AppConstants.App_Secret = "secret-1";
        }

        private static string TokenReply(string token)
        {
            return "{\"code\":\"1\",\"data\":{\"access_token\":\"" + token + "\",\"expires_in\":\"7200\"}}";
        }

        [Fact]
        public void TheAccessTokenIsSignedAndKeptUntilItExpires()
        {
            // A MinValue expiry makes GetAccessToken ask again. Otherwise a token kept from
            // another test would skip the request.
            LANTEVAN.Expires_Time = DateTime.MinValue;
            mServer.Replies[TokenApi] = TokenReply("tok-1");

            CU.GetAccessToken();
            Assert.Equal("tok-1", LANTEVAN.AccessToken);
            // The token call sends the app secret in the access-token header, not a token.
            Assert.Equal("secret-1", mServer.Tokens[TokenApi]);
            var form = mServer.Posted[TokenApi];
            // The signature is the lower-case hex MD5 of these fields in name order, secret
            // included. device_id, rand_str and timestamp are generated by the client, so they are
            // read back from the posted form.
            string signed = "app_id=app-1&app_secret=secret-1&device_id=" + form["device_id"] + "&rand_str=" + form["rand_str"] + "&timestamp=" + form["timestamp"];
            using (var md5 = MD5.Create())
            {
                Assert.Equal(BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(signed))).Replace("-", "").ToLower(), form["signature"]);
            }

            // A second call while the token is still valid must make no request.
            int asked = mServer.Requests;
            CU.GetAccessToken();
            Assert.Equal(asked, mServer.Requests);
        }

        [Fact]
        public void TheUserSignsInAndItsCodeSignsTheSdkIn()
        {
            // The token is set directly, and the login call must send it in the header.
            LANTEVAN.AccessToken = "tok-2";
            mServer.Replies[LoginApi] = "{\"code\":\"1\",\"data\":{\"statusCode\":\"1\",\"user_id\":\"u-7\"}}";
            mServer.Replies[AuthCodeApi] = "{\"code\":\"1\",\"data\":{\"statusCode\":\"1\",\"authorize_code\":\"ac-9\"}}";

            Assert.Equal("success", CU.UserLogin("teacher", "pw"));
            Assert.Equal("teacher", mServer.Posted[LoginApi]["username"]);
            Assert.Equal("tok-2", mServer.Tokens[LoginApi]);
            Assert.Equal("u-7", LANTEVAN.User_id);
            Assert.Equal("success", CU.AuthCode());
            Assert.Equal("u-7", mServer.Posted[AuthCodeApi]["user_id"]);
            Assert.Equal("ac-9", LANTEVAN.AuthCode);

            // The SDK's Login returns 0 for the portal's code and user id, and it stores the user
            // id. Logout keeps later tests from starting signed in.
            Assert.Equal(0, SDKContext.Instance.Login(LANTEVAN.AuthCode, LANTEVAN.User_id));
            Assert.Equal("u-7", CommonParamter.Instance.LoginUserId);
            SDKContext.Instance.Logout();
        }

        [Fact]
        public void ARefusedLoginGivesThePortalsReasonAndNoCode()
        {
            // A user id left by an earlier test would otherwise hide a login that set none.
            LANTEVAN.User_id = string.Empty;
            mServer.Replies[LoginApi] = "{\"code\":\"1\",\"data\":{\"statusCode\":\"0\",\"msg\":\"密码错误\"}}";
            mServer.Replies[AuthCodeApi] = "{\"code\":\"0\",\"msg\":\"用户不存在\"}";

            // A refused login returns the portal's msg text as it is.
            Assert.Equal("密码错误", CU.UserLogin("teacher", "bad"));
            Assert.Equal(string.Empty, LANTEVAN.User_id);
            Assert.Equal(string.Empty, CU.AuthCode());
            Assert.Equal(string.Empty, LANTEVAN.AuthCode);
            // With an empty code and user id, the SDK's Login returns 1.
            Assert.Equal(1, SDKContext.Instance.Login(LANTEVAN.AuthCode, LANTEVAN.User_id));
        }

        [Fact]
        public void AnEmptyPortalReplyFailsTheSignInAndTheCodeLikeARefusal()
        {
            // Empty bodies must make each call return its failure value instead of throwing.
            LANTEVAN.Expires_Time = DateTime.MinValue;
            LANTEVAN.userName = "teacher";
            foreach (string api in new[] { TokenApi, LoginApi, AuthCodeApi, CodeApi, CodeStatusApi })
            {
                mServer.Replies[api] = "";
            }

            CU.GetAccessToken();
            Assert.Equal(string.Empty, LANTEVAN.AccessToken);
            Assert.Equal(string.Empty, CU.UserLogin("teacher", "pw"));
            Assert.Equal(string.Empty, CU.AuthCode());
            Assert.Equal(string.Empty, CU.codeGet());
            // An empty reply gives -1 here, against 1 for statusCode "1".
            Assert.Equal(-1, CU.codeStatusUpdate("ABCD-1234", "book-3", 1));
        }

        [Fact]
        public void TheUsersCodeIsFetchedAndItsUseReported()
        {
            LANTEVAN.userName = "teacher";
            mServer.Replies[CodeApi] = "{\"code\":\"1\",\"data\":{\"statusCode\":\"1\",\"code\":\"ABCD-1234\"}}";
            mServer.Replies[CodeStatusApi] = "{\"code\":\"1\",\"data\":{\"statusCode\":\"1\"}}";

            Assert.Equal("ABCD-1234", CU.codeGet());
            Assert.Equal("teacher", mServer.Posted[CodeApi]["username"]);
            Assert.Equal(1, CU.codeStatusUpdate("ABCD-1234", "book-3", 1));
            var form = mServer.Posted[CodeStatusApi];
            Assert.Equal("ABCD-1234", form["code"]);
            Assert.Equal("book-3", form["bookid"]);
            Assert.Equal("1", form["status"]);

            // No portal answer: the code dialog says the network failed.
            string unused;
            // Without a reply the server answers 404, and codeGet returns "-1", unlike the empty
            // string from an empty reply.
            mServer.Replies.TryRemove(CodeApi, out unused);
            Assert.Equal("-1", CU.codeGet());
        }

        [Fact]
        public void TheVersionIsAskedWithAFreshToken()
        {
            // The expired token makes versionNoGet fetch tok-3 first and send it with the version
            // call.
            LANTEVAN.Expires_Time = DateTime.MinValue;
            mServer.Replies[TokenApi] = TokenReply("tok-3");
            mServer.Replies[VersionApi] = "{\"code\":\"1\",\"data\":{\"version\":\"2.1.0\"}}";

            Assert.Equal("2.1.0", CU.versionNoGet());
            Assert.Equal("tok-3", mServer.Tokens[VersionApi]);
        }
    }
}

using System.Configuration;

namespace Student.BusinessContext
{
    /// <summary>
    /// The web API's endpoints and the web pages the client shows. Every address comes from two
    /// settings (appSettings of Student.exe.config): WebServerUrl, the API's root, and WebPageUrl,
    /// the pages' root, both without a trailing slash.
    /// </summary>
    public static class BusinessUrl
    {
        public static string WebServerUrl = ConfigurationManager.AppSettings["WebServerUrl"];

        public static string WebPageUrl = ConfigurationManager.AppSettings["WebPageUrl"];

        public static string LoginUrl => WebServerUrl + "/auth/login";
        public static string LogoutUrl => WebServerUrl + "/auth/logout";
        public static string LoginByPhoneUrl => WebServerUrl + "/auth/login/phone";
        public static string QRCodeLoginGetToken => WebServerUrl + "/auth/login/qrcode";
        public static string SendSMS => WebServerUrl + "/auth/sms";
        public static string VerifyCodeUrl => WebServerUrl + "/auth/captcha";
        public static string GetLoginInfoUrl => WebServerUrl + "/auth/userinfo";
        public static string QuryUserInfoByToken => WebServerUrl + "/auth/userinfo/token";
        public static string WXLogin => WebServerUrl + "/auth/login/wechat";
        public static string WXLoginBind => WebServerUrl + "/auth/bind/wechat";
        public static string FindPartner => WebServerUrl + "/partner/find";
        public static string ThirdpartyLogin => WebServerUrl + "/partner/login";
        public static string ShowButton => WebServerUrl + "/newstudent/switch";
        public static string NewUserLogin => WebServerUrl + "/newstudent/login";
        public static string VersionUrlNew => WebServerUrl + "/version/latest";
        public static string QryIfBookDownload => WebServerUrl + "/book/predownload";
        public static string GetEduURL => WebServerUrl + "/edu/url";
        public static string QueryUserInfo => WebServerUrl + "/user/info";
        public static string OnclassInformation => WebServerUrl + "/class/information";
        public static string IsBeginClass => WebServerUrl + "/class/begin";
        public static string CheckHomeworkAuthorize => WebServerUrl + "/homework/authorize/state";
        public static string HomeworkAuthorize => WebServerUrl + "/homework/authorize";
        public static string CompleteOpenBookTask => WebServerUrl + "/task/complete";
        public static string FeedbackAdd => WebServerUrl + "/feedback/add";

        /// <summary>
        /// The QR login's WebSocket on the API's host: http becomes ws, https wss.
        /// </summary>
        public static string QRCodeLogin => "ws" + WebServerUrl.Substring(4) + "/auth/qrcode/ws";

        /// <summary>
        /// {modifyCode} and {userType} are filled in by the login.
        /// </summary>
        public static string EditInfo => WebPageUrl + "/edit-info?modifyCode={modifyCode}&userType={userType}";
        public static string PassWordReset => WebPageUrl + "/password-reset";
        /// <summary>
        /// {0} openId, {1} unionId.
        /// </summary>
        public static string WXLoginBindUrl => WebPageUrl + "/bind?type=wechat&openId={0}&unionId={1}";
        public static string QQLoginBindUrl => WebPageUrl + "/bind?type=qq&openId={0}&unionId={1}";
        public static string TaskBar => WebPageUrl + "/task-bar";
        public static string TaskCalendar => WebPageUrl + "/task-calendar";
        public static string Report => WebPageUrl + "/report";
        public static string PersonalInfo => WebPageUrl + "/personal";
        public static string QPHomworkWeb => WebPageUrl + "/homework";
        /// <summary>
        /// The new student's page after the ID card check; {0} the token, {1} bindPhone.
        /// </summary>
        public static string NewStudentInfo => WebPageUrl + "/new-student?token={0}&bindPhone={1}";
    }
}

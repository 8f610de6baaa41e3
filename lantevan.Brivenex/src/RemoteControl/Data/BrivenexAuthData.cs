/*
 * Holds the Brivenex login response, player URL, course title, current page and page count carried
 * in InitialRemoteData.NbAuth.
 */
using Newtonsoft.Json;

namespace lantevan.Brivenex.RemoteControl.Data
{
    public class BrivenexAuthData
    {
        public LoginResponse LoginInfo { get; set; }

        public string PlayerUrl { get; set; }

        public string CourseTitle { get; set; }

        public int CurrentPage { get;set; }

        public int Pages { get; set; }
    }
}

/*
 * Stores a login entry whose LoginDate is a Unix-millisecond string. It is set at construction,
 * refreshed by UpdateTime and parsed back in CompareTo for sorting.
 */
using System;
using Newtonsoft.Json;

namespace Student.Entity
{
    public class LoginInfoModel: IComparable
    {
        [JsonProperty("user_name")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("login_date")]
        public string LoginDate { get; set; }

        public LoginInfoModel(string name, string pwd, string token)
        {
            UserName = name;
            Password = pwd;
            Token = token;
            LoginDate = DateTimeUtil.GetCurrentTimestamp().ToString();
        }

        public void UpdateTime()
        {
            LoginDate = DateTimeUtil.GetCurrentTimestamp().ToString();
        }

        /// <summary>
        /// Orders entries by login date, older first; 0 means both logged in at the same time.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            try
            {
                // A non-LoginInfoModel argument becomes null and throws. That exception, or a
                // non-numeric date, lands in the catch, so this entry sorts after the other.
                return long.Parse(LoginDate).CompareTo(long.Parse((obj as LoginInfoModel).LoginDate));
            }
            catch (Exception)
            {
                return 1;
            }
        }
    }

    public static class DateTimeUtil
    {
        public static long GetCurrentTimestamp()
        {
            return TimeStamp(DateTime.UtcNow);
        }

        public static long TimeStamp(this DateTime dateTime)
        {
            // Counts milliseconds since 1970-01-01, rounded to the nearest integer. For example,
            // 1970-01-01 00:00:01 gives 1000. The DateTime Kind is ignored, so pass UTC to get a
            // true Unix time.
            return Convert.ToInt64((dateTime - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
        }
    }
}

/*
 * Captcha reply holding the image data string and the id that identifies that captcha.
 */
using Newtonsoft.Json;

namespace Student.Entity
{
    public class VerifyCode
    {
        [JsonProperty("imageString")]
        public string ImageString { get; set; }

        /// <summary>
        /// 验证码主键id
        /// </summary>
        [JsonProperty("captchaId")]
        public string CaptchaId { get; set; }
    }
}

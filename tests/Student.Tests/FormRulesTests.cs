using Student.Util;
using Xunit;

namespace Student.Tests
{
    public class FormRulesTests
    {
        [Fact]
        public void AccountForm_MayBeSentOnceAccountPasswordAndCaptchaAreGiven()
        {
            var form = new LoginUser { UserName = "stu" };
            Assert.False(form.isValidate);
            // Every missing field is reported at once, not just the first.
            Assert.Contains("密码不能为空", form.ErrorMessage);
            Assert.Contains("验证码不能为空", form.ErrorMessage);

            form.PassWord = "abc12345";
            form.TxtCode = "x7k2";
            Assert.True(form.isValidate);
            Assert.Equal("", form.ErrorMessage);

            form.UserName = "";
            Assert.False(form.isValidate);
            // With only the account empty, the message is exactly that one reason, with no leading
            // line break.
            Assert.Equal("账号不能为空", form.ErrorMessage);
        }

        [Fact]
        public void AccountForm_RefusesTheInitialPassword()
        {
            // A password of valid length still fails when it is the initial value.
            var form = new LoginUser { UserName = "stu", TxtCode = "x7k2", PassWord = "12345678" };
            Assert.False(form.isValidate);
            Assert.Equal(CheckAttribute.MsgInitialPwd, form.ErrorMessage);
        }

        [Fact]
        public void PhoneForm_CodeMayBeAskedForAValidNumber_SentWithNumberAndCode()
        {
            // Ten digits fail the number check, so a code may not be asked for.
            var form = new LoginUser_Phone { UserName = "1380013800" };
            Assert.False(form.IsUserNameValidate);
            Assert.Equal("请输入正确的手机号", form.ErrorMessage);

            form.UserName = "13800138000";
            Assert.True(form.IsUserNameValidate);
            // A valid number alone lets a code be asked for, but the form can't be sent yet.
            Assert.False(form.isValidate);

            // The code must be all digits.
            form.TxtCode = "12a456";
            Assert.False(form.isValidate);
            Assert.Equal("请输入正确的验证码", form.ErrorMessage);

            form.TxtCode = "123456";
            Assert.True(form.isValidate);

            form.UserName = "";
            Assert.False(form.IsUserNameValidate);
            Assert.False(form.isValidate);
        }
    }
}

using System;
using Xunit;

namespace Student.Util.Tests
{
    public class CheckAttributeTests
    {
        private class Form
        {
            [Check(CheckEmpty = true, DisplayName = "账号")]
            public string User { get; set; } = "stu";

            [Check(CheckMinLength = true, MinLength = 8, CheckMaxLength = true, MaxLength = 16, CheckInitialValue = true, DisplayName = "密码")]
            public string Pwd { get; set; } = "abc12345";

            [Check(CheckRegex = true, RegexStr = @"^1\d{10}$", DisplayName = "手机号格式不正确")]
            public string Phone { get; set; } = "13800000000";

            [Check(CheckIsChecked = true, DisplayName = "用户协议")]
            public bool Agreed { get; set; } = true;
        }

        private static string Errors(Action<Form> change)
        {
            var form = new Form();
            change(form);
            // Each error starts on a new line. Line breaks become "|" so the expected text reads
            // on one line.
            return CheckAttributeMethod<Form>.GetErrorMessage(form).Replace(Environment.NewLine, "|");
        }

        [Fact]
        public void FormRules_EachNamesItsField()
        {
            Assert.Equal("", Errors(f => { }));
            // Rule messages put a space before the field's display name.
            Assert.Equal("| 账号不能为空", Errors(f => f.User = ""));
            Assert.Equal("| 密码不能小于长度8", Errors(f => f.Pwd = "abc"));
            Assert.Equal("| 密码不能超过最大长度16", Errors(f => f.Pwd = new string('a', 17)));
            // For the pattern rule the display name is the whole message.
            Assert.Equal("|手机号格式不正确", Errors(f => f.Phone = "1380000"));
            Assert.Equal("|请勾选 用户协议 ", Errors(f => f.Agreed = false));
            Assert.Equal("|" + CheckAttribute.MsgInitialPwd, Errors(f => f.Pwd = "12345678"));
            // Several errors are listed one per line, in property order.
            Assert.Equal("| 账号不能为空|请勾选 用户协议 ", Errors(f => { f.User = null; f.Agreed = false; }));
            // Empty values skip the length and pattern rules.
            Assert.Equal("", Errors(f => { f.Pwd = ""; f.Phone = ""; }));
        }
    }
}

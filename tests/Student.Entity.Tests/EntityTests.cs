using Newtonsoft.Json;
using System.Linq;
using Xunit;

namespace Student.Entity.Tests
{
    public class EntityTests
    {
        private static StudentAccount Account(string auths)
        {
            // Builds an account the way the server reply arrives, so the roles and audit codes
            // come from userAuths alone.
            return JsonConvert.DeserializeObject<StudentAccount>("{\"userAuths\":[" + auths + "]}");
        }

        [Fact]
        public void Roles_GiveUserTypeAuditAndClasses()
        {
            // The current role decides the type; the login lets machine-test (5) pass as a student.
            StudentAccount account = Account("{\"roleId\":\"student\",\"orgType\":2,\"auditCode\":0},{\"roleId\":\"machine-test\",\"orgType\":1}");
            Assert.Equal(0, account.UserType);
            // Marking the second role current switches the type to that role's value.
            account.UserAuths[1].IsCurrentRole = true;
            Assert.Equal(5, account.UserType);
            account.UserAuths[1].RoleId = "parent";
            Assert.Equal(100, account.UserType);

            // A class counts as audited with auditCode 1, or at once for a teacher or review role.
            Assert.False(account.IsClassAudited);
            Assert.True(Account("{\"roleId\":\"student\",\"auditCode\":0},{\"roleId\":\"student\",\"auditCode\":1}").IsClassAudited);
            Assert.True(Account("{\"roleId\":\"appchushen\"}").IsClassAudited);
            // Only the student entry counts as a class role. The entry changed to parent is left
            // out.
            Assert.Equal(new[] { "student" }, account.ClassUserAuths.Select(a => a.RoleId));
            // A role whose reply carries no grade reads -1.
            Assert.Equal(-1, account.UserAuths[1].Grade);
        }

        [Fact]
        public void PageMethods_ListEnumAndLegacyNamesAndMatchAnyCase()
        {
            var names = CefMethod.GetList().ToList();
            Assert.Contains("helpPageClose", names);
            Assert.Contains("getCefData", names);
            // Enum names and legacy names must not overlap, or a page method would be listed
            // twice.
            Assert.Equal(names.Count, names.Distinct().Count());
            Assert.True(CefMethod.IsMatch(CefMethod.CefMethods.helpPageClose, "helppageclose"));
            Assert.False(CefMethod.IsMatch(CefMethod.CefMethods.setWindow, "openCaseMind"));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using Student.Entity;
using Xunit;
using Account = Util.Http.Entity.Account;

namespace Student.Tests
{
    public class SignInTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty folder and
        /// history file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "StudentTests" + Guid.NewGuid().ToString("N"));

        public SignInTests()
        {
            AccountUtils.FilePath = Path.Combine(folder, "UserLogs.json");
            // Clears the in-memory history so a list left by an earlier test is not reused.
            GlobalData.UserLogs = null;
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void History_LatestSignInFirst_KeptAcrossStarts()
        {
            AccountUtils.Update("a", "pa", "t1");
            AccountUtils.Update("b", "", "t2");
            AccountUtils.Update("a", "", "t3");

            // Dropping the in-memory list makes Load read the file, as a fresh start does.
            GlobalData.UserLogs = null;
            AccountUtils.Load();
            // Signing in again moves the account to the front and replaces its password and token.
            // An empty password is stored as empty.
            Assert.Equal(new[] { "a||t3", "b||t2" }, GlobalData.UserLogs.ConvertAll(l => l.UserName + "|" + l.Password + "|" + l.Token));

            // A removed account stays removed.
            GlobalData.UserLogs.RemoveAt(1);
            AccountUtils.Save();
            AccountUtils.Load();
            Assert.Single(GlobalData.UserLogs);
        }

        [Fact]
        public void History_UnreadableFile_GivesAnEmptyHistory()
        {
            Directory.CreateDirectory(folder);
            // A history file that isn't JSON gives an empty list rather than stopping the load.
            File.WriteAllText(AccountUtils.FilePath, "{not json");
            AccountUtils.Load();
            Assert.Empty(GlobalData.UserLogs);
        }

        [Fact]
        public void SignedInAccount_HandedToTheTextbookSdkWithIdAndToken()
        {
            var user = new StudentAccount { Uuid = "u-1", Token = "tok", RealName = "学生", UserAuths = new List<UserAuth>() };
            // Members the student account doesn't fill, role and subject, stay null on the copy.
            Account account = ReflectionHelper<Account>.CloneItem(user);
            Assert.Equal(("u-1", "tok", null, null), (account.Uuid, account.Token, account.UserRole, account.Subject));
        }
    }
}

// Stand-in for the teacher client's sign-in service (a sign-in service is not rebuilt): a plain
// stand-in that signs in the Windows user without asking a server, so the code behind the
// sign-in runs. The account has no token and no extra functions, so the server decides what its
// calls may do.
using System;
using System.Collections.Generic;
using Rostrum.Entity.Account;

namespace SignInService
{
    public static class SignInClient
    {
        /// <summary>
        /// The signed-in account of the user named userName: its uuid is the name, its one role
        /// the current one.
        /// </summary>
        public static Account SignIn(string userName)
        {
            return new Account
            {
                Uuid = userName,
                RealName = userName,
                Token = string.Empty,
                UserAuths = new List<UserAuth> { new UserAuth { RoleId = "teacher", IsCurrentRole = true } }
            };
        }
    }
}

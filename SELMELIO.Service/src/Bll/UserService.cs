using System;
using System.Threading.Tasks;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.Service.Interface;

namespace SELMELIO.Service.Bll
{
    /// <summary>
    /// Keeps user resources in the local database; each call runs on the thread pool and ends in
    /// exactly one of its two callbacks.
    /// </summary>
    public class UserService : IUserService
    {
        public void AsyncAddUserResource(UserResourceModel item, Action<UserResourceModel> success, Action<Exception> error)
        {
            Run(() => SQLiteHelper.SqliteConn.Insert(item), item, success, error);
        }

        public void AsyncUpdateUserResource(UserResourceModel item, Action<UserResourceModel> success, Action<Exception> error)
        {
            Run(() => SQLiteHelper.SqliteConn.Update(item), item, success, error);
        }

        private static void Run(Func<int> save, UserResourceModel item, Action<UserResourceModel> success, Action<Exception> error)
        {
            Task.Run(() =>
            {
                try
                {
                    save();
                }
                catch (Exception ex)
                {
                    error?.Invoke(ex);
                    return;
                }
                success?.Invoke(item);
            });
        }
    }
}

using System;
using SELMELIO.Models;

namespace SELMELIO.Service.Interface
{
    /// <summary>
    /// 用户资源服务: saves a user's resources in the background and reports back.
    /// </summary>
    public interface IUserService
    {
        void AsyncAddUserResource(UserResourceModel item, Action<UserResourceModel> success, Action<Exception> error);

        void AsyncUpdateUserResource(UserResourceModel item, Action<UserResourceModel> success, Action<Exception> error);
    }
}

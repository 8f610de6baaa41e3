// Stand-in for the reader SDK's sign-in service (a sign-in service is not rebuilt): the SDK
// trades the authorisation code that the account server's login gave for an access token. This
// plain stand-in asks no server: the code itself serves as the token of the user it names, with
// no user attributes (no phone, photo, name or stage), so the code behind the sign-in runs and the
// servers decide what its calls may do.
using lantevan.sdk.models;

namespace SdkSignIn
{
    public static class SdkSignInClient
    {
        /// <summary>
        /// The access token for <paramref name="authorizeCode"/> of user <paramref name="userId"/>
        /// in channel <paramref name="clientId"/>; null when the code or the user is missing.
        /// </summary>
        public static AccessTokenModel SignIn(string serverUrl, string clientId, string authorizeCode, string userId)
        {
            if (string.IsNullOrEmpty(authorizeCode) || string.IsNullOrEmpty(userId))
            {
                return null;
            }
            return new AccessTokenModel
            {
                Token = authorizeCode,
                ClientId = clientId,
                UserId = userId,
                userAttribute = new Userattribute()
            };
        }
    }
}

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// This carries only the account name of a signed-in user.
    /// </summary>
    public class FxLoginUser
    {
        public string Account { get; set; }
    }
}

namespace Student.Util.HttpEngine
{
    /// <summary>
    /// The API objects the client shares.
    /// </summary>
    public static class HttpEngine
    {
        public static LoginApi loginApi = new LoginApi();
    }
}

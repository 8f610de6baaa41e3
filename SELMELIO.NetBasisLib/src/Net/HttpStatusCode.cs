namespace SELMELIO.NetBasisLib.Net
{
    /// <summary>
    /// HTTP状态码，可与int互相转换
    /// </summary>
    public struct HttpStatusCode
    {
        /// <summary>
        /// Any int converts implicitly, so unlisted codes work too: StatusCode = 301.
        /// </summary>
        public static readonly HttpStatusCode OK = 200;
        public static readonly HttpStatusCode PartialContent = 206;
        public static readonly HttpStatusCode Forbidden = 403;
        public static readonly HttpStatusCode NotFound = 404;
        public static readonly HttpStatusCode InternalServerError = 500;
        public static readonly HttpStatusCode ServiceUnavailable = 503;

        /// <summary>
        /// default(HttpStatusCode) holds 0.
        /// </summary>
        private readonly int mCode;

        private HttpStatusCode(int code)
        {
            mCode = code;
        }

        public static implicit operator HttpStatusCode(int code)
        {
            return new HttpStatusCode(code);
        }

        public static implicit operator int(HttpStatusCode code)
        {
            return code.mCode;
        }

        public override string ToString()
        {
            // Gives the bare number, such as "404".
            return mCode.ToString();
        }
    }
}

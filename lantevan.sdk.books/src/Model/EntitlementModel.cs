namespace lantevan.sdk.books.Model
{
    /// <summary>
    /// A request for the user's entitlement to a book (POST {BookApiUrl}entitlement); the reply's
    /// errorcode is 0 with a MembershipLicense as result when the user holds one.
    /// </summary>
    public class EntitlementModel
    {
        public const string ENTITLEMENT = "entitlement";

        public string bid { get; set; }

        public string resourceid { get; set; }

        public string licensetype { get; set; }

        public string productfamilyid { get; set; }
    }
}

namespace lantevan.sdk.books.Model
{
    /// <summary>
    /// The licence an entitlement grants: bids "*" is the whole book (its file is
    /// entitlementresourceid); else arrpage lists the licensed pages ("p3,p5").
    /// </summary>
    public class MembershipLicense
    {
        public string bids { get; set; }

        public string arrpage { get; set; }

        public string entitlementresourceid { get; set; }
    }
}

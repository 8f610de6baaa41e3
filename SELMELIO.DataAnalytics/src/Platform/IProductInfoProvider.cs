namespace SELMELIO.DataAnalytics.Platform
{
    /// <summary>
    /// Product facts copied into every activity, and the signed-in user and organisation.
    /// </summary>
    public interface IProductInfoProvider
    {
        string ActiveUser { get; set; }

        string Organization { get; set; }

        string GetProductName();

        string GetProductVersion();

        string GetProductPlatform();

        string GetProductArch();

        string GetProductBuild();

        string GetProductChannel();

        string GetProductParams();

        string GetPartnerUid();
    }
}

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The shared file-transfer helper of the SDK (resource URLs, file downloads). 015's transfer
    /// list holds one; the members its other callers use come in with the rest of this part.
    /// </summary>
    public class TransFileCommonHelper
    {
    }
}

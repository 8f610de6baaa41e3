namespace ZenlaNix
{
    /// <summary>
    /// The classroom spotlight the reader opens (SpotLightWindowNew).
    /// </summary>
    public class SpotLightWindow : SpotLight.View.SpotLightWindowNew
    {
    }
}

namespace Rostrum.Entity.HrefLink
{
    /// <summary>
    /// The module keys a message's link names.
    /// </summary>
    public class IndividuationTag
    {
        public const string SmartEducation = "smartEducation";
    }
}

namespace SELMELIO.Networks
{
    /// <summary>
    /// The raw-type field of a packet header (2 bytes): the kind of media in the raw payload, as the
    /// peers agree on it. 0 on the wire means the packet has no raw type.
    /// </summary>
    public enum PayloadType : short
    {
    }
}

namespace SELMELIO.Conversion
{
    /// <summary>
    /// Least significant byte first.
    /// </summary>
    public sealed class LittleEndianBitConverter : EndianBitConverter
    {
        public override bool IsLittleEndian => true;
    }
}

namespace SELMELIO.Conversion
{
    /// <summary>
    /// Converts numbers to and from bytes in a fixed byte order, whatever the machine's own order.
    /// </summary>
    public abstract class EndianBitConverter
    {
        public abstract bool IsLittleEndian { get; }

        public byte[] GetBytes(short value)
        {
            return GetBytes(value, 2);
        }

        public byte[] GetBytes(int value)
        {
            return GetBytes(value, 4);
        }

        public short ToInt16(byte[] value, int startIndex)
        {
            return (short)FromBytes(value, startIndex, 2);
        }

        public int ToInt32(byte[] value, int startIndex)
        {
            return (int)FromBytes(value, startIndex, 4);
        }

        private byte[] GetBytes(long value, int bytes)
        {
            var buffer = new byte[bytes];
            for (int i = 0; i < bytes; i++)
            {
                buffer[IsLittleEndian ? i : bytes - 1 - i] = unchecked((byte)(value >> (8 * i)));
            }
            return buffer;
        }

        private long FromBytes(byte[] value, int startIndex, int bytes)
        {
            long result = 0;
            for (int i = 0; i < bytes; i++)
            {
                result |= (long)value[startIndex + (IsLittleEndian ? i : bytes - 1 - i)] << (8 * i);
            }
            return result;
        }
    }
}

namespace SELMELIO.Security
{
    /// <summary>
    /// Encrypts its input bytes with a key (XXTEA); the result is in OutputBytes.
    /// </summary>
    public class SWG
    {
        public byte[] InputBytes { get; set; }

        public byte[] OutputBytes { get; private set; }

        public void Encrypt_Key(byte[] key)
        {
            OutputBytes = XxteaHelper.Encrypt(InputBytes, key);
        }
    }
}

// Stand-in for the obfuscator's module initialiser that some files of the point-read client (SELMELIO.ZalreMex)
// call before using hidden strings; there is nothing to set up, since nothing is decoded.
namespace cH8IXcwQY4Peh2qpAn
{
    public static class xrUtBVoaXtCT6B0w6a
    {
        public static void rKT9vAszR4qBA()
        {
        }
    }
}

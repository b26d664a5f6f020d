using PackageIO;

namespace PackageIO.Compression
{
    public enum Mode
    {
        Compress,
        Decompress
    }
}

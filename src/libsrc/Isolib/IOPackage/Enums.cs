using System.Text;

namespace Isolib.IOPackage
{
    public enum StringType : byte
    {
        Ascii = 1,
        Unicode,
        HexString
    }
}

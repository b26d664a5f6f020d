using System.Security.Cryptography;
using PackageIO;
using PackageIO.Operation;

namespace PackageIO.Encryption
{
    public enum Mode
    {
        Encrypt,
        Decrypt
    }
}

/*
 * Lists the cipher directions, with Unspecified as a third choice alongside encrypt and decrypt.
 */
using System.Security.Cryptography;
using PackageIO;

namespace PackageIO.Encryption
{
    public enum Mode
    {
        Encrypt,
        Decrypt,
        Unspecified
    }
}

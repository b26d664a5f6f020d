/*
 * Returns a new array of the requested length filled with cryptographically strong random bytes.
 */
using System.Security.Cryptography;
namespace PackageIO.Algorithms {
public class OtherAlgorithms {
public static byte[] GetRandomBytes(int Length) {
byte[] buffer = new byte[Length];
using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider()) {
rng.GetBytes(buffer);
}
return buffer;
}
}
}

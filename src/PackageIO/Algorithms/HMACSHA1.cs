/*
 * Computes an HMAC-SHA1 keyed hash through the .NET class, taking uint offsets and lengths. Data
 * can be streamed with TransformBlock and finished with TransformFinalBlock, or hashed in one
 * Compute call, which is the same final step. The shorter overloads start at Index 0 and, when no
 * length is given, use the whole buffer. The key is stored here and in the wrapped HMAC, and the
 * Key setter updates both.
 */
using System;
namespace PackageIO.Algorithms {
public class HMACSHA1 {
private System.Security.Cryptography.HMACSHA1 hmac;
private byte[] key;
public HMACSHA1() {
hmac = new System.Security.Cryptography.HMACSHA1();
key = hmac.Key;
}
public HMACSHA1(byte[] Key) {
hmac = new System.Security.Cryptography.HMACSHA1(Key);
key = Key;
}
public int MinimumKeySize {
get{
return default(int);}
}
public byte[] Key {
get{
return key;}
set{
key = value;
hmac.Key = value;
}
}
public byte[] GetHashBytes {
get{
return hmac.Hash;}
}
public void TransformBlock(byte[] Buffer, uint Index, uint Length) {
// The null output buffer means the bytes are only hashed, not copied out. The unchecked cast turns
// a uint above int.MaxValue, such as 0x80000000, into -2147483648.
hmac.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
}
public void TransformBlock(byte[] Buffer, uint Length) {
TransformBlock(Buffer, 0, Length);
}
public void TransformBlock(byte[] Buffer) {
TransformBlock(Buffer, 0, (uint)Buffer.Length);
}
public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length) {
hmac.TransformFinalBlock(Buffer, (int)Index, (int)Length);
// Returns the 20-byte SHA-1 digest of all blocks fed since the last final block.
return hmac.Hash;
}
public byte[] TransformFinalBlock(byte[] Buffer, uint Length) {
return TransformFinalBlock(Buffer, 0, Length);
}
public byte[] TransformFinalBlock(byte[] Buffer) {
return TransformFinalBlock(Buffer, 0, (uint)Buffer.Length);
}
public byte[] Compute(byte[] Buffer, uint Index, uint Length) {
return TransformFinalBlock(Buffer, Index, Length);
}
public byte[] Compute(byte[] Buffer, uint Length) {
return Compute(Buffer, 0, Length);
}
public byte[] Compute(byte[] Buffer) {
return Compute(Buffer, 0, (uint)Buffer.Length);
}
public void Clear() {
hmac.Clear();
}
public void Dispose() {
Clear();
GC.Collect();
GC.WaitForPendingFinalizers();
GC.SuppressFinalize(this);
}
}
}

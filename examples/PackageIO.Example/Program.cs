using System;
using System.IO;
using Isolib.IOPackage;
using PackageIO;
using PackageIO.Compression;

namespace PackageIO.Example
{
    /// <summary>
    /// Prints what PackageIO computes from a file: its size, its first four bytes read big-endian and its GZip-compressed size.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] Args)
        {
            string FilePath = Args.Length > 0 ? Args[0] : Dialogs.OpenDialog("Choose a file");
            if (FilePath == null)
                return 1;

            byte[] Bytes = File.ReadAllBytes(FilePath);
            using (Reader Reader = new Reader(Bytes, true))
            {
                Console.WriteLine("Size: " + Functions.RoundBytes(Bytes.Length));
                Console.WriteLine("First four bytes (big-endian): 0x" + Reader.ReadUInt32().ToString("X8"));
                Console.WriteLine("GZip-compressed size: " + Functions.RoundBytes(new GZip().TransformBlock(Bytes, Mode.Compress).Length));
            }
            return 0;
        }
    }
}

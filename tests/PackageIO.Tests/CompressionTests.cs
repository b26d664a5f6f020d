/*
 * Runs Deflate and GZip through one shared set of checks on the offset-and-count TransformBlock
 * overload. The checks are a round trip, reading from inside a framed buffer, compressing only a
 * sub-range, decoding output written by the framework's own streams, and the Undefined and
 * invalid-input cases. Each test then adds overload-specific checks and disposes its instance.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PackageIO.Compression;
using Xunit;

namespace PackageIO.Tests
{
    public class CompressionTests
    {
        /// <summary>
        /// 200 repeats of an 18-character phrase give 3600 highly repetitive bytes, so the
        /// compressed size must fall below 360.
        /// </summary>
        static readonly byte[] Data = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("CON package block ", 200)));

        static void CheckTransforms(Func<byte[], uint, uint, Mode, byte[]> TransformBlock, Func<Stream, Stream> FrameworkCompressor)
        {
            byte[] Compressed = TransformBlock(Data, 0, (uint)Data.Length, Mode.Compress);
            Assert.True(Compressed.Length < Data.Length / 10);
            Assert.Equal(Data, TransformBlock(Compressed, 0, (uint)Compressed.Length, Mode.Decompress));

            // One 0xEE byte on each side forces the decompressor to honour offset 1 and the exact
            // count rather than reading the whole array.
            byte[] Framed = new byte[] { 0xEE }.Concat(Compressed).Concat(new byte[] { 0xEE }).ToArray();
            Assert.Equal(Data, TransformBlock(Framed, 1, (uint)Compressed.Length, Mode.Decompress));

            // Compresses only bytes 18 to 53, which is exactly the phrase's second repeat.
            byte[] Range = TransformBlock(Data, 18, 36, Mode.Compress);
            Assert.Equal(Data.Skip(18).Take(36), TransformBlock(Range, 0, (uint)Range.Length, Mode.Decompress));

            // The using block disposes the framework compressor so its output is flushed before
            // ToArray reads it.
            var Written = new MemoryStream();
            using (Stream Compressor = FrameworkCompressor(Written))
                Compressor.Write(Data, 0, Data.Length);
            byte[] FromFramework = Written.ToArray();
            Assert.Equal(Data, TransformBlock(FromFramework, 0, (uint)FromFramework.Length, Mode.Decompress));

            // Undefined mode must return the input instance itself.
            Assert.Same(Data, TransformBlock(Data, 0, (uint)Data.Length, Mode.Undefined));
            // Plain uncompressed text is not valid compressed data, so decompressing it must yield
            // null rather than throw.
            Assert.Null(TransformBlock(Data, 0, (uint)Data.Length, Mode.Decompress));
        }

        [Fact]
        public void DeflateCompressesAndDecompressesRawDeflate()
        {
            // Disposing a fresh, unused instance must not throw.
            new Deflate().Dispose();
            var Deflate = new Deflate();
            CheckTransforms(Deflate.TransformBlock, Output => new DeflateStream(Output, CompressionMode.Compress));
            Assert.Equal(Data, Deflate.TransformBlock(Deflate.TransformBlock(Data, Mode.Compress), Mode.Decompress));
            Deflate.Dispose();
        }

        [Fact]
        public void GZipCompressesAndDecompressesGzipFormat()
        {
            new GZip().Dispose();
            var GZip = new GZip();
            CheckTransforms(GZip.TransformBlock, Output => new GZipStream(Output, CompressionMode.Compress));
            byte[] Compressed = GZip.TransformBlock(Data, (uint)Data.Length, Mode.Compress);
            // Output must start with the standard gzip magic bytes 1F 8B.
            Assert.Equal(new byte[] { 0x1F, 0x8B }, Compressed.Take(2));
            Assert.Equal(Data, GZip.TransformBlock(Compressed, Mode.Decompress));
            GZip.Dispose();
        }
    }
}

/*
 * Builds a 59-byte big-endian sample of every numeric width plus an ASCII tag, then reads it back
 * through the byte-array and file constructors. It checks peeks at chosen offsets, per-call
 * endianness overrides and searches that start from Position and leave it unchanged. Reads past
 * the end are expected to return zero.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Isolib.IOPackage;
using Xunit;

namespace PackageIO.Tests
{
    using StringType = Isolib.IOPackage.StringType;

    public class ReaderTests
    {
        /// <summary>
        /// Keeps the low Count bytes of BitConverter's little-endian output and reverses them; -3
        /// at width 3 gives FF FF FD.
        /// </summary>
        static byte[] Big(byte[] Bytes, int Count)
        {
            return Bytes.Take(Count).Reverse().ToArray();
        }

        /// <summary>
        /// Field offsets are: Int16 0, UInt16 2, Int24 4, UInt24 7, Int32 10, UInt32 14, UInt40 18,
        /// Int64 23, UInt64 31, Single 39, Double 43, and "CON LIVE" from 51 to 58.
        /// </summary>
        static readonly byte[] Data = new[]
        {
            Big(BitConverter.GetBytes((short)-2), 2), Big(BitConverter.GetBytes((ushort)0xBEEF), 2),
            Big(BitConverter.GetBytes(-3), 3), Big(BitConverter.GetBytes(0xABCDEFu), 3),
            Big(BitConverter.GetBytes(-123456), 4), Big(BitConverter.GetBytes(0xDEADBEEFu), 4),
            Big(BitConverter.GetBytes(0x0102030405UL), 5), Big(BitConverter.GetBytes(-9876543210L), 8),
            Big(BitConverter.GetBytes(0xFEDCBA9876543210UL), 8), Big(BitConverter.GetBytes(1.5f), 4),
            Big(BitConverter.GetBytes(-2.25), 8), Encoding.ASCII.GetBytes("CON LIVE")
        }.SelectMany(Part => Part).ToArray();

        static void ReadsBigEndianValues(Reader Reader)
        {
            Assert.Equal(-2, Reader.ReadInt16());
            Assert.Equal(0xBEEF, Reader.ReadUInt16());
            Assert.Equal(-3, Reader.ReadInt24());
            Assert.Equal(0xABCDEFu, Reader.ReadUInt24());
            Assert.Equal(-123456, Reader.ReadInt32());
            Assert.Equal(0xDEADBEEFu, Reader.ReadUInt32());
            Assert.Equal(0x0102030405UL, Reader.ReadUInt40());
            Assert.Equal(-9876543210L, Reader.ReadInt64());
            Assert.Equal(0xFEDCBA9876543210UL, Reader.ReadUInt64());
            Assert.Equal(1.5f, Reader.ReadSingle());
            Assert.Equal(-2.25, Reader.ReadDouble());
            Assert.Equal(51, Reader.Position);
            Assert.Equal("CON LIVE", Reader.ReadString(StringType.ASCII, 8));
            // Position is now 59, the end of the data, and reads there must return zero instead of
            // throwing.
            Assert.Equal(0u, Reader.ReadUInt32());
            Assert.Equal(0, Reader.ReadDouble());
        }

        [Fact]
        public void ReadsWhatWasWrittenBigEndian()
        {
            ReadsBigEndianValues(new Reader(Data, true));

            string Path = System.IO.Path.GetTempFileName();
            File.WriteAllBytes(Path, Data);
            // A read-only handle with FileShare.Read stays open while the Reader opens the same
            // path, so the Reader must be able to open alongside it.
            using (new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var FromFile = new Reader(Path, true))
                ReadsBigEndianValues(FromFile);
            File.Delete(Path);
        }

        [Fact]
        public void PeeksGiveTheSameValuesAndLeavePosition()
        {
            var Reader = new Reader(Data, true);
            Assert.Equal(-2, Reader.PeekInt16());
            // Four bytes from offset 0 span two fields, FF FE and BE EF, giving 0xFFFEBEEF.
            Assert.Equal(0xFFFEBEEFu, Reader.PeekUInt32());
            Reader.Position = 4;
            Assert.Equal(-3, Reader.PeekInt24());
            Reader.Position = 18;
            Assert.Equal(0x0102030405UL, Reader.PeekUInt40());
            Reader.Position = 23;
            Assert.Equal(-9876543210L, Reader.PeekInt64());
            Reader.Position = 39;
            Assert.Equal(1.5f, Reader.PeekSingle());
            Reader.Position = 43;
            Assert.Equal(-2.25, Reader.PeekDouble());
            // An eight-byte peek from 52 runs past the 59-byte end, and the result must be zero.
            Reader.Position = 52;
            Assert.Equal(0, Reader.PeekDouble());
            Reader.Position = 51;
            Assert.Equal("CON", Reader.PeekString(StringType.ASCII, 3));
            Assert.Equal(51, Reader.Position);
        }

        [Fact]
        public void SingleReadsOverrideTheReadersEndianness()
        {
            var Little = new Reader(Data, false) { Position = 14 };
            // Little-endian by default, DE AD BE EF reads as 0xEFBEADDE; passing true reads
            // big-endian for that call only.
            Assert.Equal(0xEFBEADDEu, Little.PeekUInt32());
            Assert.Equal(0xDEADBEEFu, Little.ReadUInt32(true));
            // The previous read advanced the position to 18, so this override reads the UInt40
            // field.
            Assert.Equal(0x0102030405UL, Little.ReadUInt40(true));
            Little.Position = 14;
            // Hex text follows the bytes' file order whatever the reader's endianness.
            Assert.Equal("DEADBEEF", Little.ReadHexString(4));
            Assert.Equal(0xDEADBEEFu, new Reader(Data, false) { Position = 14 }.PeekUInt32(true));
            Assert.Equal(0xEFBEADDEu, new Reader(Data, true) { Position = 14 }.ReadUInt32(false));
            // Little-endian 24- and 40-bit values are sign-extended, so FD FF FF gives -3.
            Assert.Equal(-3, new Reader(new byte[] { 0xFD, 0xFF, 0xFF }, false).ReadInt24());
            Assert.Equal(-3L, new Reader(new byte[] { 0xFD, 0xFF, 0xFF, 0xFF, 0xFF }, false).PeekInt40());
        }

        [Fact]
        public void SearchesFromThePositionAndLeaveIt()
        {
            var Reader = new Reader(Data, true) { Position = 4 };
            // "LIVE" begins at 51 + 4 = 55; a missing string gives -1.
            Assert.Equal(55, Reader.SearchString("LIVE", StringType.ASCII));
            Assert.Equal(-1, Reader.SearchString("PIRS", StringType.ASCII));
            Assert.Equal(14, Reader.SearchHexString("DEADBEEF"));
            // The array form gives {14, 8} for a match and {-1, -1} when there is none.
            Assert.Equal(new long[] { 14, 8 }, Reader.SearchHexString("DEADBEEF", true));
            Assert.Equal(new long[] { -1, -1 }, Reader.SearchHexString("BADBAD", true));
            Assert.Equal(4, Reader.Position);

            // Searching from 56 starts past "LIVE" at 55, and from Position 56 the earlier
            // DEADBEEF at 14 is behind the start, so both give -1.
            Assert.Equal(-1, Reader.SearchString("LIVE", StringType.ASCII, 56));
            Reader.Position = 56;
            Assert.Equal(-1, Reader.SearchHexString("DEADBEEF"));

            byte[] Large = new byte[1024 * 1024 + 4];
            // The pattern straddles the 1 MiB mark, two bytes on each side, and must still be
            // found there by both search forms.
            Array.Copy(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, 0, Large, 1024 * 1024 - 2, 4);
            Assert.Equal(1024 * 1024 - 2, new Reader(Large, true).SearchHexString("DEADBEEF"));
            Assert.Equal(new long[] { 1024 * 1024 - 2, 8 }, new Reader(Large, true).SearchHexString("DEADBEEF", true));
        }
    }
}

/*
 * Tests the static helpers in Functions with small worked inputs. It covers byte-array editing,
 * filling, comparing and pair swapping, array concatenation and string validators. It also covers
 * size, ratio and percentage formatting, bit-width limits, file listing, image resizing and
 * conversion, and available memory against /proc/meminfo.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

namespace PackageIO.Tests
{
    public class FunctionsTests
    {
        [Fact]
        public void ByteHelpers()
        {
            byte[] Bytes = { 1, 2, 3, 4, 5 };
            // Deletes 2 bytes starting at index 1, so {1,2,3,4,5} loses 2 and 3 and becomes
            // {1,4,5}.
            Assert.Equal(new byte[] { 1, 4, 5 }, Functions.DeleteBytes(Bytes, 1, 2));
            // A range from index 4 of length 2 runs past the five-byte end, so the same array
            // comes back unchanged.
            Assert.Same(Bytes, Functions.DeleteBytes(Bytes, 4, 2));
            // Inserts 2 bytes taken from source index 1, namely 8 and 7, at position 1, giving
            // {1,8,7,2,3,4,5}.
            Assert.Equal(new byte[] { 1, 8, 7, 2, 3, 4, 5 }, Functions.InsertBytes(ref Bytes, 1, new byte[] { 9, 8, 7 }, 1, 2));
            // This result, built on five bytes again, shows Bytes still holds the original array
            // after the previous call despite the ref argument.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 9, 8, 7, 5 }, Functions.InsertBytes(ref Bytes, 4, new byte[] { 9, 8, 7 }, 0, 3));
            // Drops the 3 from {1,2,3,4,5}, leaving {1,2,4,5}; an argument of 6 matches nothing
            // and returns the same array.
            Assert.Equal(new byte[] { 1, 2, 4, 5 }, Functions.RemoveByte(Bytes, 3));
            Assert.Same(Bytes, Functions.RemoveByte(Bytes, 6));

            byte[] Buffer = new byte[6];
            // Fills all six bytes with AA, then the first 2 with 11, then 2 bytes from index 3
            // with 22, giving {11,11,AA,22,22,AA}.
            Functions.FillBuffer(ref Buffer, 0xAA);
            Functions.FillBuffer(ref Buffer, 2, 0x11);
            Functions.FillBuffer(ref Buffer, 3, 2, 0x22);
            Assert.Equal(new byte[] { 0x11, 0x11, 0xAA, 0x22, 0x22, 0xAA }, Buffer);

            byte[] Same = { 1, 2, 3, 4, 5 }, Prefix = { 1, 2, 3 };
            // Without a count, arrays of different lengths compare unequal; with count 3 only the
            // prefixes are compared, and count 4 exceeds the three-byte array, so the result is
            // false.
            Assert.True(Functions.CompareBytes(ref Bytes, ref Same));
            Assert.False(Functions.CompareBytes(ref Bytes, ref Prefix));
            Assert.True(Functions.CompareBytes(ref Bytes, ref Prefix, 3));
            Assert.False(Functions.CompareBytes(ref Bytes, ref Prefix, 4));

            // Swaps each adjacent byte pair and leaves the odd trailing byte in place: {1,2,3,4,5}
            // becomes {2,1,4,3,5}.
            Assert.Equal(new byte[] { 2, 1, 4, 3, 5 }, Functions.SwapSex(ref Same));
        }

        [Fact]
        public void CombineArraysAppendsInOrder()
        {
            // Declared as Array so any element type can be combined; Target is replaced through
            // ref with the longer array.
            Array Target = new[] { 1, 2 }, Source = new[] { 3 };
            Functions.CombineArrays(ref Target, ref Source);
            Assert.Equal(new[] { 1, 2, 3 }, (int[])Target);
            Functions.CombineArrays(ref Target, new[] { 4, 5 }, new[] { 6 });
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, (int[])Target);
            // An empty list of source arrays is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => Functions.CombineArrays(ref Target, new Array[0]));
        }

        [Fact]
        public void Validators()
        {
            // A leading minus sign, a decimal point and mixed-case digits are all accepted as hex,
            // while "0x1G" is not.
            Assert.True(Functions.IsValidHex("-0A1f.b"));
            Assert.False(Functions.IsValidHex("0x1G"));
            // Printable ASCII up to '~' is valid, but a tab control character is not.
            Assert.True(Functions.IsValidASCII("Xbox 360~"));
            Assert.False(Functions.IsValidASCII("tab\t"));
            Assert.True(Functions.IsValidBitString("0110"));
            Assert.False(Functions.IsValidBitString("012"));
            Assert.True(Functions.IsValidNumeric(360));
            Assert.False(Functions.IsValidNumeric(-360));
            // "xbox 360" passes while "Xbox" fails, and a colon, a brace or a control character
            // each make a string invalid.
            Assert.True(Functions.IsValidXboxString("xbox 360"));
            Assert.False(Functions.IsValidXboxString("Xbox"));
            Assert.False(Functions.IsValidXboxString("a:b"));
            Assert.False(Functions.IsValidXboxString("a{b"));
            Assert.False(Functions.IsValidXboxString("a\u0001b"));
        }

        [Fact]
        public void NumberFormatting()
        {
            // Units step by 1000, not 1024: 1536 becomes 1.536 and rounds to 1.54KB; -2500000 at
            // one decimal gives 2.5MB with the sign dropped.
            Assert.Equal("999B", Functions.RoundBytes(999));
            Assert.Equal(1.54 + "KB", Functions.RoundBytes(1536));
            Assert.Equal(2.5 + "MB", Functions.RoundBytes(-2500000, 1));
            // 4:6 is reduced by their common divisor 2 to 2:3, and two zeros give the fixed text
            // "00:00".
            Assert.Equal("2:3", Functions.GetRatio(4, 6));
            Assert.Equal("00:00", Functions.GetRatio(0, 0));
            // 25 of 200 is 12.5 and shows as "12%" at zero decimals; a part larger than the whole
            // or a zero total gives "0%".
            Assert.Equal("12%", Functions.GetPercentage(25, 200));
            Assert.Equal(33.33 + "%", Functions.GetPercentage(1, 3, 2));
            Assert.Equal("0%", Functions.GetPercentage(300, 200));
            Assert.Equal("0%", Functions.GetPercentage(1, 0));
            // Signed limits for n bits are -2^(n-1) and 2^(n-1)-1, so 8 bits give -128 and 24 bits
            // give 8388607; unsigned 8 bits give 0 to 255; 65 bits give null.
            Assert.Equal(-128L, Functions.PowMin(8));
            Assert.Equal(0UL, Functions.PowMin(8, false));
            Assert.Equal(8388607L, Functions.PowMax(24));
            Assert.Equal(255UL, Functions.PowMax(8, false));
            Assert.Null(Functions.PowMax(65));
        }

        [Fact]
        public void FileListingAndLength()
        {
            string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(Folder, "Sub"));
            // A folder whose only content is an empty subfolder gives null, not an empty list.
            Assert.Null(Functions.GetFileListing(Folder));
            File.WriteAllBytes(Path.Combine(Folder, "a.bin"), new byte[7]);
            File.WriteAllBytes(Path.Combine(Folder, "Sub", "b.bin"), new byte[3]);

            // The listing recurses into Sub by default; passing false keeps only top-level files.
            Assert.Equal(new[] { "a.bin", "b.bin" }, Functions.GetFileListing(Folder).Select(Path.GetFileName));
            Assert.Equal(new[] { "a.bin" }, Functions.GetFileListing(Folder, false).Select(Path.GetFileName));
            Assert.Null(Functions.GetFileListing(Path.Combine(Folder, "None")));
            Assert.Equal(7, Functions.FileLen(Path.Combine(Folder, "a.bin")));
            Directory.Delete(Folder, true);
        }

        [Fact]
        public void ImageHelpers()
        {
            using (var Picture = new Bitmap(64, 32))
            {
                Picture.SetPixel(0, 0, Color.Red);
                Image Thumbnail = Functions.GetImageThumbnail(Picture, 16, 8);
                // The thumbnail is exactly the requested 16 by 8, even though the source is 64 by
                // 32.
                Assert.Equal(new Size(16, 8), Thumbnail.Size);

                Image Png = Functions.ConvertImageFormat(Picture, ImageFormat.Png);
                // The converted image must report PNG as its raw format and keep the red pixel at
                // the origin.
                Assert.Equal(ImageFormat.Png.Guid, Png.RawFormat.Guid);
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)Png).GetPixel(0, 0).ToArgb());
            }
        }

        [Fact]
        public void AvailableMemoryMatchesMeminfo()
        {
            string Line = File.ReadAllLines("/proc/meminfo").First(Text => Text.StartsWith("MemAvailable:"));
            // MemAvailable is given in kB, hence the 1024 factor; the plus or minus 20% range
            // allows for memory changing between the two reads.
            double Expected = double.Parse(Line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024;
            Assert.InRange(Functions.AvailableMemory(), Expected * 0.8, Expected * 1.2);
        }
    }
}

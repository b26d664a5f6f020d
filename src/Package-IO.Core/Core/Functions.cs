using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PackageIO
{
    /// <summary>
    /// Static helpers for byte buffers, arrays, validation and formatting. Most return the input
    /// unchanged instead of throwing on bad arguments.
    /// </summary>
    public class Functions
    {
        #region Byte Functions
        // Removes a byte from a byte array
        public static byte[] RemoveByteAt(byte[] Bytes, int Index)
        { return DeleteBytes(Bytes, (uint)Index, 1); }
        // Removes a byte from a byte array
        public static byte[] RemoveByte(byte[] Bytes, byte ByteToRemove)
        {
            // When the byte is absent, IndexOf gives -1, which becomes 4294967295 as a uint.
            // DeleteBytes then rejects the range and returns the original array. Only the first
            // occurrence is removed.
            int Index = Array.IndexOf(Bytes, ByteToRemove);
            return RemoveByteAt(Bytes, Index);
        }
        // Fills a buffer with a byte If Fill With is not specified, fills it with 0x00
        public static void FillBuffer(ref byte[] Buffer, byte FillWith = 0x00)
        { for (ulong i = 0; i < (ulong)Buffer.Length; i++) { Buffer[i] = FillWith; } }
        // Overload to specify the Ending Index you want the Buffer Filled At, Starts At 0 If Fill With is not specified, fills it with 0x00
        public static void FillBuffer(ref byte[] Buffer, ulong Index, byte FillWith = 0x00)
        { for (ulong i = 0; i < Index; i++) { Buffer[i] = FillWith; } }
        // Overload of the Overload to specify the Ending Index and Length atay you want the Buffer Filled At If Fill With is not specified, fills it with 0x00
        public static void FillBuffer(ref byte[] Buffer, ulong Index, long Length, byte FillWith = 0x00)
        { for (ulong i = Index; (long)i < (long)Index + Length; i++) { Buffer[i] = FillWith; } }

        /// <summary>
        /// Returns a Buffer with the specified amount af bytes removed at the specified index
        /// </summary>
        /// <param name="Buffer">Input Buffer, System.Byte[]</param>
        /// <param name="Index">System.UInt32, number of bytes in to discard</param>
        /// <param name="Length">System.UInt32, number of bytes from the starting index to discard</param>
        public static byte[] DeleteBytes(byte[] Buffer, uint Index, uint Length)
        {
            // Every rejected case returns the same array instance, not a copy. The range
            // Index..Index+Length must lie wholly inside the buffer.
            if (Buffer == null || Buffer.Length == 0 || Length == 0 || (long)Index + Length > Buffer.Length)
            { return Buffer; }
            else
            {
                // Example: 6 bytes with Index 2 and Length 3 gives 3 bytes, namely old [0], [1]
                // and [5].
                uint NewLength = (uint)Buffer.Length - (Length);
                byte[] NewBuffer = new byte[NewLength];
                for (uint i = 0; i < (uint)Buffer.Length; i++)
                {
                    if (i < Index)
                    { NewBuffer[i] = Buffer[i]; }
                    else
                    {
                        // From Index on, each slot takes the byte Length places further along. The
                        // loop stops once the shorter buffer is full.
                        if (i < (uint)NewBuffer.Length)
                        { NewBuffer[i] = Buffer[i + Length]; }
                        else
                        { break; }
                    }
                }
                return NewBuffer;
            }
        }

        /// <summary>
        /// Builds a new array with Length bytes of Destination, taken from DestinationIndex,
        /// spliced in at SourceIndex. Source itself is not modified. A SourceIndex equal to
        /// Source.Length appends. Example: {A,B,C} with {X,Y} at 1 gives {A,X,Y,B,C}.
        /// </summary>
        public static byte[] InsertBytes(ref byte[] Source, uint SourceIndex, byte[] Destination, uint DestinationIndex, uint Length)
        {
            // Any rejected argument returns the Source instance unchanged.
            if (Source == null || Source.Length == 0 || Length == 0 || SourceIndex > Source.Length ||
                Destination == null || Destination.Length == 0 || Length == 0 || DestinationIndex + Length > Destination.Length)
            { return Source; }
            else
            {
                uint NewLength = (uint)Source.Length + Length;
                uint NewOffset = 0;
                uint OldOffset = 0;
                byte[] NewBuffer = new byte[NewLength];
                for (uint i = 0; i < (uint)NewBuffer.Length; i++)
                {
                    if (i < SourceIndex)
                    { NewBuffer[i] = Source[i]; }
                    else
                    {
                        // OldOffset resumes Source at SourceIndex once all inserted bytes are
                        // placed.
                        if (i < SourceIndex + Length)
                        { NewBuffer[i] = Destination[DestinationIndex + NewOffset++]; }
                        else
                        { NewBuffer[i] = Source[SourceIndex + OldOffset++]; }
                    }
                }
                return NewBuffer;
            }
        }

        public static bool CompareBytes(ref byte[] Arg0, ref byte[] Arg1)
        {
            // SequenceEqual throws ArgumentNullException if either array is null.
            if (Arg0.SequenceEqual(Arg1)) { return true; }
            else { return false; }
        }

        // Compares two byte atrrays and returns a boolean value
        public static bool CompareBytes(ref byte[] Arg0, ref byte[] Arg1, int Length)
        {
            // Gives false when either array is shorter than Length; otherwise only the first
            // Length bytes are compared. A Length of zero or less compares nothing and gives true.
            return (GetSmallerNumber(Arg0.Length, Arg1.Length) >= Length && Arg0.Take(Length).SequenceEqual(Arg1.Take(Length)));
        }

        /// <summary>
        /// Checks both strings for equality using the specified StringComparison
        /// </summary>
        /// <param name="Str0">Input String, System.String</param>
        /// <param name="Str1">Input String, System.String</param>
        /// <param name="ComparisonType">StringComparison, used to determine how to compare the two strings</param>
        public static bool CompareStrings(ref string Str0, ref string Str1, StringComparison ComparisonType = StringComparison.Ordinal)
        { return (string.Compare(Str0, Str1, ComparisonType) == 0); }
        #endregion

        #region Array Functions

        // Combine two arrays together
        public static void CombineArrays(ref Array TargetArray, ref Array SourceArray)
        {
            // The element type comes from TargetArray, so SetValue throws if a source element is
            // not assignable to it. TargetArray is replaced by a new array, and the old instance
            // stays as it was.
            int Offset = TargetArray.Length;
            Array Combined = Array.CreateInstance(TargetArray.GetType().GetElementType(), TargetArray.Length + SourceArray.Length);
            Array.Copy(TargetArray, Combined, TargetArray.Length);
            TargetArray = Combined;
            for (int i = 0; i < SourceArray.Length; i++)
            { TargetArray.SetValue(SourceArray.GetValue(i), Offset + i); }
        }
        // Combine multiple arrays into one
        public static void CombineArrays(ref Array TargetArray, params Array[] SourceArrays)
        {
            // An empty or null list throws instead of leaving TargetArray unchanged.
            if (SourceArrays == null || SourceArrays.Length == 0)
            { throw new ArgumentNullException("SourceArrays", "System.Array"); }
            else
            {
                // The total length is summed first so the result is allocated once.
                int Length = TargetArray.Length;
                for (int i = 0; i < SourceArrays.Length; i++)
                { Length += SourceArrays[i].Length; }
                int Offset = TargetArray.Length;
                Array Combined = Array.CreateInstance(TargetArray.GetType().GetElementType(), Length);
                Array.Copy(TargetArray, Combined, TargetArray.Length);
                TargetArray = Combined;
                for (int i = 0; i < SourceArrays.Length; i++)
                {
                    for (int j = 0; j < SourceArrays[i].Length; j++)
                    { TargetArray.SetValue(SourceArrays[i].GetValue(j), Offset + j); }
                    // Offset advances past each source, so the arrays are appended in argument
                    // order.
                    Offset += SourceArrays[i].Length;
                }
            }
        }

        // Returns a Byte[] that has been sex swapped
        public static byte[] SwapSex(ref byte[] Buffer)
        {
            // Swaps each adjacent pair in place, and the returned array is the same instance. A
            // trailing odd byte stays put: {1,2,3} becomes {2,1,3}.
            for (uint i = 0; i + 1 < (uint)Buffer.Length; i += 2)
            {
                byte MSByte = Buffer[i];
                Buffer[i] = Buffer[i + 1];
                Buffer[i + 1] = MSByte;
            }
            return Buffer;
        }

        public static Array ReverseArray(ref Array Buffer)
        { Array.Reverse(Buffer); return Buffer; }

        // Moves a Buffer from an Input Stream to an Output Buffer
        public static void StreamToBuffer(ref Stream Stream, ref byte[] OutBuffer)
        {
            // Reads from the start of the stream and restores the caller's position afterwards.
            // OutBuffer must be at least Stream.Length bytes long.
            long position = Stream.Position;
            Stream.Seek(0, SeekOrigin.Begin);
            Stream.Read(OutBuffer, 0, (int)Stream.Length);
            Stream.Seek(position, SeekOrigin.Begin);
        }

        public static Image GetImageThumbnail(Image Picture, int Width, int Height)
        { return Picture.GetThumbnailImage(Width, Height, null, IntPtr.Zero); }

        #endregion

        #region General Functions
        /// <summary>
        /// Finds how long a string value is going to be in byte form
        /// </summary>
        public static int LenB(string ObjStr) { return ObjStr.Length * 2; }

        /// <summary>
        /// Returns a System.IO.FileInfo object class instance
        /// </summary>
        /// <param name="FilePath">Input FilePath, System.String</param>
        public static FileInfo FileInfo(string FilePath) { return new FileInfo(FilePath); }

        /// <summary>
        /// Returns a System.IO.FileInfo.Length object, which is the length of a file in bytes located at the Input File Path
        /// </summary>
        /// <param name="FilePath">Input FilePath, System.String</param>
        public static int FileLen(string FilePath) { return (int)Functions.FileInfo(FilePath).Length; }

        /// <summary>
        /// Returns a System.Boolean value that indicates if the Input Hex value is valid
        /// </summary>
        /// <param name="Hex">Input Hex, System.String</param>
        public static bool IsValidHex(string Hex)
        { Regex Expression = new Regex(@"^[-+]?[0-9A-Fa-f]+\.?[0-9A-Fa-f]*$"); return Expression.IsMatch(Hex); }

        /// <summary>
        /// Returns a System.Boolean value that indicates if the Input Unicode value is valid
        /// </summary>
        /// <param name="Unicode">Input Unicode, System.String</param>
        public static bool IsValidUnicode(string Unicode)
        {
            foreach (char chr in Unicode.ToCharArray())
            { if ((int)chr > 0x10FFFF) { return false; }; }
            return true;
        }

        /// <summary>
        /// Returns a System.Boolean value that indicates if the Input Numeric value is valid
        /// </summary>
        /// <param name="Numeric">Input Numeric, System.Int64</param>
        public static bool IsValidNumeric(long Numeric)
        {
            // A negative value includes the minus sign and gives false. Every non-negative value
            // gives true.
            foreach (char chr in Numeric.ToString().ToCharArray())
            { if (chr < '0' || chr > '9') { return false; }; }
            return true;
        }

        /// <summary>
        /// Returns a System.Boolean value that indicates if the Input String value is valid
        /// </summary>
        /// <param name="String">Input String, System.String</param>
        public static bool IsValidASCII(string String)
        {
            // Accepts 32 to 127 inclusive, so DEL passes and tabs or newlines fail. An empty
            // string gives true.
            foreach (char chr in String.ToCharArray())
            { if (chr < 32 || chr > 127) { return false; }; }
            return true;
        }

        /// <summary>
        /// Returns a System.Boolean value that indicates if the Input BitString value is valid
        /// </summary>
        /// <param name="BitString">Input BitString, System.String</param>
        public static bool IsValidBitString(string BitString)
        {
            // An empty string gives true.
            foreach (char chr in BitString.ToCharArray())
            { if (chr != '0' && chr != '1') { return false; }; }
            return true;
        }

        /// <summary>
        /// Returns a System.Boolean value that indicates if the Input XboxString value is valid
        /// </summary>
        /// <param name="Value">Input XboxString, System.String</param>
        public static bool IsValidXboxString(string Value)
        {
            foreach (char chr in Value.ToCharArray())
            {
                // Taken together, the rejected ranges cover 0x3A to 0x5F. The only ASCII
                // characters allowed are 0x02 to 0x24, the digits and lowercase letters. Anything
                // above 0x7F is allowed.
                if ((chr < 0x02) || (chr >= 0x25 && chr <= 0x2F) || (chr >= 0x3A && chr <= 0x40) ||
                   (chr >= 0x40 && chr <= 0x5B) || (chr >= 0x5C && chr <= 0x5F) || (chr == 0x60) || (chr >= 0x7B && chr <= 0x7F))
                { return false; }
            }
            return true;
        }

        /// <summary>
        /// Returns a System.String that has the input byte count rounded to the proper unit
        /// </summary>
        /// <param name="ByteCount">Input ByteCount, System.Double</param>
        public static string RoundBytes(double ByteCount) { return Functions.RoundBytes(ByteCount, 2); }

        /// <summary>
        /// Returns a System.String that has the input byte count rounded to the proper unit
        /// </summary>
        /// <param name="ByteCount">Input ByteCount, System.Double</param>
        /// <param name="DecimalPlaces">Input Decimal Places, System.Int32</param>
        public static string RoundBytes(double ByteCount, int DecimalPlaces)
        {
            string[] Suffix = new string[] { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB" };
            int CurrentSuffix = 0;

            // Divides by 1000, not 1024, so 1536 gives "1.54KB". Magnitudes of 1e24 or more run
            // past the suffix table and throw.
            while (Math.Abs(ByteCount) >= 1000) { ByteCount /= 1000; ++CurrentSuffix; }
            ByteCount = Math.Round(ByteCount, DecimalPlaces);
            // Multiplying by the sign drops it, so -1500 gives "1.5KB".
            return (Math.Sign(ByteCount) * ByteCount) + Suffix[CurrentSuffix];
        }

        /// <summary>
        /// Returns a System.String that indicates the ratio between two numbers
        /// </summary>
        /// <param name="Arg0">Input, System.Int64</param>
        /// <param name="Arg1">Input, System.Int64</param>
        public static string GetRatio(long Arg0, long Arg1)
        {
            // A zero sum gives "00:00", including pairs such as 5 and -5 that cancel out.
            if ((Arg0 + Arg1) == 0) { return "00:00"; }
            else
            {
                long a = Math.Abs(Arg0), b = Math.Abs(Arg1);
                // Euclid's algorithm finds the greatest common divisor. For 1920 and 1080 it is
                // 120, giving "16:9".
                while (b != 0) { long t = a % b; a = b; b = t; }
                var gcd = a;
                return string.Concat(Arg0 / gcd, ":", Arg1 / gcd);
            }
        }

        /// <summary>
        /// Returns a System.String that indicates the percentage of one number in another
        /// </summary>
        /// <param name="SmallerNumber">Input, System.Int64</param>
        /// <param name="LargerNumber">Input, System.Int64</param>
        /// <param name="DecimalPlaces">Input, System.Byte</param>
        public static string GetPercentage(long SmallerNumber, long LargerNumber, byte DecimalPlaces = 0)
        {
            // Gives "0%" when LargerNumber is zero or SmallerNumber exceeds it.
            if (LargerNumber == 0 || GetSmallerNumber(SmallerNumber, LargerNumber) != SmallerNumber) { return "0%"; }
            else
            {
                var val = SmallerNumber * 100;
                // Example: 1 of 3 with 2 decimal places gives "33.33%".
                return Math.Round((double)val / LargerNumber, DecimalPlaces) + "%";
            }
        }

        /// <summary>
        /// Returns the smaller number of two given numbers
        /// </summary>
        /// <returns>
        /// returns a System.Int64
        /// </returns>
        public static long GetSmallerNumber(long Arg0, long Arg1) { return (Arg0 > Arg1) ? Arg1 : Arg0; }

        /// <summary>
        /// Returns the larger number of two given numbers
        /// </summary>
        /// <returns>
        /// returns a System.Int64
        /// </returns>
        public static long GetLargerNumber(long Arg0, long Arg1) { return (Arg0 < Arg1) ? Arg1 : Arg0; }

        /// <summary>
        /// converts an image to the input format and returns a system.drawing.image object
        /// </summary>
        public static System.Drawing.Image ConvertImageFormat(Image Image, ImageFormat Format)
        {
            // GDI+ reads from the stream for as long as the returned image lives, so the stream stays open
            MemoryStream MS = new MemoryStream();
            // The image is re-encoded through Format's encoder, so a lossy format changes the
            // pixels of the result.
            Image.Save(MS, Format);
            return Image.FromStream(MS);
        }

        /// <summary>
        /// Returns an array of all files in a directory
        /// </summary>
        public static string[] GetFileListing(string Directory, bool ReturnSubDirectoriesAlso = true)
        {
            // A missing directory, and a tree with no files anywhere below it, both return null
            // and never an empty array.
            if (String.IsNullOrWhiteSpace(Directory) || !System.IO.Directory.Exists(Directory)) { return null; }
            else
            {
                List<string> FilePaths = new List<string>(System.IO.Directory.GetFiles(Directory.Trim()));
                if (ReturnSubDirectoriesAlso)
                {
                    foreach (var info in System.IO.Directory.GetDirectories(Directory.Trim()))
                    {
                        // Subfolders holding no files return null and are skipped.
                        string[] SubFiles = Functions.GetFileListing(info, true);
                        if (SubFiles != null) { FilePaths.AddRange(SubFiles); }
                    }
                }
                if (FilePaths.Count == 0) { return null; }
                else { return FilePaths.ToArray(); }
            }
        }

        /// <summary>
        /// Returns an array of all directories in a directory
        /// </summary>
        public static string[] GetDirectoryListing(string Path, System.IO.SearchOption SearchOption = System.IO.SearchOption.AllDirectories)
        {
            // Only blank input returns null. A missing directory makes GetDirectories throw. The
            // default searches every level.
            if (String.IsNullOrWhiteSpace(Path)) { return null; }
            else { return System.IO.Directory.GetDirectories(Path.Trim(), "*", SearchOption); }
        }

        /// <summary>
        /// Returns available memory on the system
        /// </summary>
        public static ulong AvailableMemory() { return new Microsoft.VisualBasic.Devices.ComputerInfo().AvailablePhysicalMemory; }

        /// <summary>
        /// Returns the minimum value for an integer with the specified number of bits
        /// </summary>
        public static object PowMin(int Bits, bool Signed = true)
        {
            // The result is boxed as long or ulong, depending on Signed, and must be unboxed as
            // that type. With 8 bits, the signed result is long.MinValue >> 56, which is -128. The
            // unsigned minimum is 0.
            if (Bits < 0 || Bits > 64) { return null; }
            else { return (Signed ? (object)(long.MinValue >> (64 - Bits)) : (object)(ulong.MinValue >> (64 - Bits))); }
        }

        /// <summary>
        /// Returns the maximum value for an integer with the specified number of bits
        /// </summary>
        public static object PowMax(int Bits, bool Signed = true)
        {
            // With 8 bits, the arithmetic shift gives 127 when signed and 255 when unsigned.
            if (Bits < 0 || Bits > 64) { return null; }
            else { return (Signed ? (object)(long.MaxValue >> (64 - Bits)) : (object)(ulong.MaxValue >> (64 - Bits))); }
        }

        #endregion
    }
}

/*
 * Wraps a stream with a BinaryReader and reads fixed-width values from it: the stream is an
 * in-memory copy of a byte array, a caller's stream, or a file opened read-only. Values can be
 * integers 8 to 64 bits wide, including 24, 40, 48 and 56-bit widths, or floats, raw bytes, hex
 * text and ASCII text. Each value has a Read form and a Peek form. Read advances the shared
 * position and records LastPosition and Accessed; Peek seeks back afterwards. Each form also has
 * an overload whose bool argument overrides IsBigEndian. Most reads check the bytes remaining
 * first and return 0, "0" or a shortened array instead of reading past the end. Search methods
 * scan for ASCII or hex byte patterns and put the position back afterwards.
 */
using System;
using System.IO;

namespace Isolib.IOPackage
{
    public partial class Reader : IDisposable
    {
        /// <summary>
        /// Default byte order for every overload without a bool argument. The IsBigEndian setter
        /// changes it, so a change applies only to later calls.
        /// </summary>
        bool _isBigEndian;
        /// <summary>
        /// Set to true by Read methods once they pass their length check; Peek and search calls
        /// leave it alone, and no member in this class sets it back to false.
        /// </summary>
        bool _accessed;
        /// <summary>
        /// Wraps _stream, so every read moves the same position that the length checks, Position
        /// and the search methods use.
        /// </summary>
        BinaryReader _reader;
        Stream _stream;
        /// <summary>
        /// True only when a constructor created the stream itself. Close and Dispose check it, so a
        /// stream handed in by the caller stays open.
        /// </summary>
        bool _isStreamOwner;
        /// <summary>
        /// Stream offset at which the most recent Read call started, exposed as LastPosition. Peek
        /// and search calls do not change it.
        /// </summary>
        long _lastPosition;
        /// <summary>
        /// Copies the whole array into a new growable MemoryStream, so later changes to the
        /// caller's array are not seen by this reader. The reader owns that stream.
        /// </summary>
        public Reader(byte[] byteArray, bool isBigEndian)
        {
            _stream = new MemoryStream();
            _stream.Write(byteArray, 0, byteArray.Length);
            // Write leaves the position at the end of the copied data. Without this rewind the
            // first read would find no bytes left and return 0.
            _stream.Position = 0;
            _reader = new BinaryReader(_stream);
            _isBigEndian = isBigEndian;
            _isStreamOwner = true;
        }
        /// <summary>
        /// Uses the caller's stream as it is: reading starts at its current position and nothing
        /// rewinds it. _isStreamOwner stays false, so Close and Dispose leave the stream open.
        /// </summary>
        public Reader(Stream stream, bool isBigEndian)
        {
            _stream = stream;
            _reader = new BinaryReader(stream);
            _isBigEndian = isBigEndian;
        }

        /// <summary>
        /// Opens an existing file read-only. FileMode.Open throws if the file is missing, and
        /// FileStream's default sharing applies. The reader owns this stream.
        /// </summary>
        public Reader(string path, bool isBigEndian)
        {
            _stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            _reader = new BinaryReader(_stream);
            _isBigEndian = isBigEndian;
            _isStreamOwner = true;
        }

        /// <summary>
        /// Same as the path constructor, but the caller picks the FileShare mode, for example to
        /// allow another process to keep writing the file.
        /// </summary>
        public Reader(string path, bool isBigEndian,FileShare fileShare)
        {
            _stream = new FileStream(path, FileMode.Open, FileAccess.Read, fileShare);
            _reader = new BinaryReader(_stream);
            _isBigEndian = isBigEndian;
            _isStreamOwner = true;
        }

        /// <summary>
        /// Returns up to length bytes. When big-endian, the whole array is reversed, so stored
        /// bytes 01 02 03 come back as 03 02 01.
        /// </summary>
        public byte[] ReadBytes(int length)
        {
            // Clamps instead of refusing, unlike the fixed-width reads: with 3 bytes left,
            // ReadBytes(10) returns 3 bytes and leaves the position at the end.
            if ((_stream.Length - _stream.Position) < length)
            {
                length = (int)(_stream.Length - _stream.Position);
            }
            // Recorded before the read, so LastPosition points at the first byte returned.
            _lastPosition = _stream.Position;
            byte[] reData = _reader.ReadBytes(length);
            if (_isBigEndian)
            {
                Array.Reverse(reData);
            }
            // Set even when clamping left nothing to read and the array is empty.
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadBytes(int), except that the reverse step follows the argument instead of
        /// IsBigEndian.
        /// </summary>
        public byte[] ReadBytes(int length, bool isBigEndien)
        {
            if ((_stream.Length - _stream.Position) < length)
            {
                length = (int)(_stream.Length - _stream.Position);
            }
            _lastPosition = _stream.Position;
            byte[] reData = _reader.ReadBytes(length);
            if (isBigEndien)
            {
                Array.Reverse(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Needs 8 bytes. With fewer left it returns 0 without moving the position or touching
        /// LastPosition and Accessed, so comparing Position before and after separates this case
        /// from a stored 0.0.
        /// </summary>
        public double ReadDouble()
        {
            if ((_stream.Length - _stream.Position) < 8)
                return 0;
            _lastPosition = _stream.Position;
            double reData = _reader.ReadDouble();
            if (_isBigEndian)
            {
                // BinaryReader reads the double as little-endian; only on the big-endian path is
                // the value then handed to TypeFlipper.ConvertDouble.
                reData = TypeFlipper.ConvertDouble(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadDouble(), except that the argument decides whether TypeFlipper.ConvertDouble
        /// is applied.
        /// </summary>
        public double ReadDouble(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 8)
                return 0;
            _lastPosition = _stream.Position;
            double reData = _reader.ReadDouble();
            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertDouble(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Reads length bytes and formats them as uppercase hex digits with no separators. Returns
        /// the text "0" without reading when fewer than length bytes remain.
        /// </summary>
        public string ReadHexString(int length)
        {
            if ((_stream.Length - _stream.Position) < length)
                return "0";
            _lastPosition = _stream.Position;
            byte[] reData = _reader.ReadBytes(length);
            // Reversal happens before padding, so any zero bytes added below always appear at the
            // right-hand end of the text.
            if (_isBigEndian)
            {
                Array.Reverse(reData);
            }

            _accessed = true;
            // The padding depends on the requested length. Lengths under 4 are padded to 4 bytes:
            // bytes AB CD give "ABCD0000", and length 0 gives "00000000". Lengths 5 and 6 are
            // padded to 8 bytes, 16 digits. Lengths 4, 7 and 8 or more are left as read.
            if (length < 4)
            {
                Array.Resize(ref reData, 4);
            }
            else if (length == 5 || length == 6)
            {
                Array.Resize(ref reData, 8);
            }
            // BitConverter.ToString yields pairs joined by dashes, such as "AB-CD-00-00"; removing
            // the dashes leaves the digits only.
            return BitConverter.ToString(reData).Replace("-", "");
        }

        /// <summary>
        /// Reads two bytes through BinaryReader, which is always little-endian, and passes the
        /// value through TypeFlipper.ConvertInt16 when big-endian.
        /// </summary>
        public short ReadInt16()
        {
            if ((_stream.Length - _stream.Position) < 2)
                return 0;
            // Only reached when both bytes are present, so LastPosition never points at a read
            // that was refused.
            _lastPosition = _stream.Position;
            short reData = _reader.ReadInt16();

            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertInt16(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadInt16(), except that the byte order comes from the argument.
        /// </summary>
        public short ReadInt16(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 2)
                return 0;
            _lastPosition = _stream.Position;
            short reData = _reader.ReadInt16();

            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertInt16(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Builds a signed 24-bit value from 3 bytes. They are copied into a 4-byte array whose top
        /// byte is zero and read as an int. A shift left and then an arithmetic shift right by 8
        /// copies bit 23 into the top byte.
        /// </summary>
        public int ReadInt24()
        {
            if ((_stream.Length - _stream.Position) < 3)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(3);
            // Array.Resize keeps the 3 bytes read and appends one zero byte, so BitConverter
            // always gets the 4 bytes it needs.
            Array.Resize(ref reAr, 4);
            // On a little-endian host, bytes FE FF FF give 0x00FFFFFE; << 8 gives 0xFFFFFE00, and
            // >> 8 gives 0xFFFFFFFE, which is -2. Bytes 01 00 00 give 1.
            int reData = (BitConverter.ToInt32(reAr, 0) << 8) >> 8;
            if (_isBigEndian)
            {
                // The big-endian branch passes the already sign-extended value to
                // TypeFlipper.ConvertInt32 and shifts the result right by 8. On int this is an
                // arithmetic shift.
                reData = TypeFlipper.ConvertInt32(reData) >> 8;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadInt24(), except that the argument chooses the big-endian branch.
        /// </summary>
        public int ReadInt24(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 3)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(3);
            Array.Resize(ref reAr, 4);
            int reData = (BitConverter.ToInt32(reAr, 0) << 8) >> 8;
            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertInt32(reData) >> 8;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Needs 4 bytes and returns 0 otherwise. The big-endian path applies
        /// TypeFlipper.ConvertInt32 to the little-endian read.
        /// </summary>
        public int ReadInt32()
        {
            if ((_stream.Length - _stream.Position) < 4)
                return 0;
            _lastPosition = _stream.Position;
            int reData = _reader.ReadInt32();

            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertInt32(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadInt32(), except that the byte order comes from the argument.
        /// </summary>
        public int ReadInt32(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 4)
                return 0;
            _lastPosition = _stream.Position;
            int reData = _reader.ReadInt32();

            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertInt32(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same scheme as ReadInt24, for 5 bytes in an 8-byte long. &lt;&lt; 24 moves bit 39 up to
        /// bit 63, and the arithmetic &gt;&gt; 24 spreads it back down as the sign.
        /// </summary>
        public long ReadInt40()
        {
            if ((_stream.Length - _stream.Position) < 5)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(5);
            Array.Resize(ref reAr, 8);
            // Bytes FF FF FF FF FF give 0x000000FFFFFFFFFF, then 0xFFFFFFFFFF000000, then -1.
            // Bytes 00 00 00 00 80 give -549755813888, the smallest 40-bit value.
            long reData = (BitConverter.ToInt64(reAr, 0) << 24) >> 24;
            if (_isBigEndian)
            {
                // The big-endian branch sends the sign-extended value through
                // TypeFlipper.ConvertInt64, then shifts the result right by 24, arithmetically
                // because the type is long.
                reData = TypeFlipper.ConvertInt64(reData) >> 24;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadInt40(), except that the argument chooses the big-endian branch.
        /// </summary>
        public long ReadInt40(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 5)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(5);
            Array.Resize(ref reAr, 8);
            long reData = (BitConverter.ToInt64(reAr, 0) << 24) >> 24;
            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertInt64(reData) >> 24;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Six-byte version: the shift is 16, so bit 47 becomes the sign. Bytes FF FF FF FF FF FF
        /// give -1, and 01 00 00 00 00 00 gives 1.
        /// </summary>
        public long ReadInt48()
        {
            if ((_stream.Length - _stream.Position) < 6)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(6);
            Array.Resize(ref reAr, 8);
            long reData = (BitConverter.ToInt64(reAr, 0) << 16) >> 16;
            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertInt64(reData) >> 16;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadInt48(), except that the byte order comes from the argument.
        /// </summary>
        public long ReadInt48(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 6)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(6);
            Array.Resize(ref reAr, 8);
            long reData = (BitConverter.ToInt64(reAr, 0) << 16) >> 16;
            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertInt64(reData) >> 16;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Seven-byte version: the shift is 8, so bit 55 becomes the sign, and the big-endian
        /// branch shifts the converted value right by 8.
        /// </summary>
        public long ReadInt56()
        {
            if ((_stream.Length - _stream.Position) < 7)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(7);
            Array.Resize(ref reAr, 8);
            long reData = (BitConverter.ToInt64(reAr, 0) << 8) >> 8;
            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertInt64(reData) >> 8;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadInt56(), except that the byte order comes from the argument.
        /// </summary>
        public long ReadInt56(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 7)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(7);
            Array.Resize(ref reAr, 8);
            long reData = (BitConverter.ToInt64(reAr, 0) << 8) >> 8;
            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertInt64(reData) >> 8;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Needs 8 bytes. The big-endian path applies TypeFlipper.ConvertInt64 to the little-endian
        /// read.
        /// </summary>
        public long ReadInt64()
        {
            if ((_stream.Length - _stream.Position) < 8)
                return 0;
            _lastPosition = _stream.Position;
            long reData = _reader.ReadInt64();

            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertInt64(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadInt64(), except that the byte order comes from the argument.
        /// </summary>
        public long ReadInt64(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 8)
                return 0;
            _lastPosition = _stream.Position;
            long reData = _reader.ReadInt64();

            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertInt64(reData);
            }
            _accessed = true;
            return reData;
        }


        /// <summary>
        /// A single byte has no byte order, so there is no bool overload. Bytes 0x80 to 0xFF come
        /// back as -128 to -1.
        /// </summary>
        public sbyte ReadInt8()
        {
            if ((_stream.Length - _stream.Position) < 1)
                return 0;
            _lastPosition = _stream.Position;
            sbyte reData = _reader.ReadSByte();

            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Needs 4 bytes. The big-endian path passes the little-endian float through
        /// TypeFlipper.ConvertFloat.
        /// </summary>
        public float ReadSingle()
        {
            if ((_stream.Length - _stream.Position) < 4)
                return 0;
            _lastPosition = _stream.Position;
            float reData = _reader.ReadSingle();

            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertFloat(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadSingle(), except that the byte order comes from the argument.
        /// </summary>
        public float ReadSingle(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 4)
                return 0;
            _lastPosition = _stream.Position;
            float reData = _reader.ReadSingle();

            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertFloat(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Returns the whole stream from offset 0, whatever the current position, and leaves the
        /// position at the end. LastPosition gets the position from before the rewind.
        /// </summary>
        public byte[] ReadStream()
        {
            _lastPosition = _stream.Position;
            if (_stream.Position > 0)
            {
                _stream.Position = 0;
            }
            // The length is cast to int, and no byte reversal is applied here even when
            // IsBigEndian is set.
            byte[] reData = _reader.ReadBytes((int)_stream.Length);
            _accessed = true;
            return reData; 
        }

        /// <summary>
        /// Only ASCII is decoded. Any other StringType, including UTF, returns the literal text
        /// "NotSupported" without reading, moving the position or setting Accessed.
        /// </summary>
        public string ReadString(StringType stringType, int length)
        {
            switch (stringType)
            {
                case StringType.ASCII:
                    _lastPosition = _stream.Position;
                    // There is no length check: near the end BinaryReader.ReadBytes returns fewer
                    // bytes, so the text can be shorter than length. Bytes above 0x7F decode as
                    // '?'.
                    string reData = System.Text.Encoding.ASCII.GetString(_reader.ReadBytes(length));
                    _accessed = true;
                    return reData;
                default:
                    return "NotSupported";
            }
        }

        /// <summary>
        /// Needs 2 bytes. The big-endian path applies TypeFlipper.ConvertUInt16 to the
        /// little-endian read.
        /// </summary>
        public ushort ReadUInt16()
        {
            if ((_stream.Length - _stream.Position) < 2)
                return 0;
            _lastPosition = _stream.Position;
            ushort reData = _reader.ReadUInt16();

            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt16(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadUInt16(), except that the byte order comes from the argument.
        /// </summary>
        public ushort ReadUInt16(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 2)
                return 0;
            _lastPosition = _stream.Position;
            ushort reData = _reader.ReadUInt16();

            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt16(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Unsigned 24-bit: the three bytes fill a 4-byte array with a zero top byte, so no sign
        /// shift is needed. Bytes FE FF FF give 0x00FFFFFE, which is 16777214.
        /// </summary>
        public uint ReadUInt24()
        {
            if ((_stream.Length - _stream.Position) < 3)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(3);
            Array.Resize(ref reAr, 4);
            uint reData = BitConverter.ToUInt32(reAr, 0);
            if (_isBigEndian)
            {
                // The big-endian branch applies TypeFlipper.ConvertUInt32 to the zero-topped value
                // and shifts the result right by 8. On uint this shift fills with zeros.
                reData = TypeFlipper.ConvertUInt32(reData) >> 8;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadUInt24(), except that the argument chooses the big-endian branch.
        /// </summary>
        public uint ReadUInt24(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 3)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(3);
            Array.Resize(ref reAr, 4);
            uint reData = BitConverter.ToUInt32(reAr, 0);
            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt32(reData) >> 8;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Needs 4 bytes. The big-endian path applies TypeFlipper.ConvertUInt32 to the
        /// little-endian read.
        /// </summary>
        public uint ReadUInt32()
        {
            if ((_stream.Length - _stream.Position) < 4)
                return 0;
            _lastPosition = _stream.Position;
            uint reData = _reader.ReadUInt32();

            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt32(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadUInt32(), except that the byte order comes from the argument.
        /// </summary>
        public uint ReadUInt32(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 4)
                return 0;
            _lastPosition = _stream.Position;
            uint reData = _reader.ReadUInt32();

            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt32(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Unsigned 40-bit: 5 bytes are zero-padded to 8 and read as a ulong, so the little-endian
        /// path stays within 0 to 1099511627775. The big-endian branch shifts the converted value
        /// right by 24 with zero fill.
        /// </summary>
        public ulong ReadUInt40()
        {
            if ((_stream.Length - _stream.Position) < 5)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(5);
            Array.Resize(ref reAr, 8);
            ulong reData = BitConverter.ToUInt64(reAr, 0);
            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt64(reData) >> 24;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadUInt40(), except that the argument chooses the big-endian branch.
        /// </summary>
        public ulong ReadUInt40(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 5)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(5);
            Array.Resize(ref reAr, 8);
            ulong reData = BitConverter.ToUInt64(reAr, 0);
            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt64(reData) >> 24;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Six-byte unsigned version: the zero padding keeps the result under 2^48, and the
        /// big-endian branch shifts right by 16.
        /// </summary>
        public ulong ReadUInt48()
        {
            if ((_stream.Length - _stream.Position) < 6)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(6);
            Array.Resize(ref reAr, 8);
            ulong reData = BitConverter.ToUInt64(reAr, 0);
            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt64(reData) >> 16;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadUInt48(), except that the byte order comes from the argument.
        /// </summary>
        public ulong ReadUInt48(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 6)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(6);
            Array.Resize(ref reAr, 8);
            ulong reData = BitConverter.ToUInt64(reAr, 0);
            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt64(reData) >> 16;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Seven-byte unsigned version: one zero pad byte is added, and the big-endian branch
        /// shifts right by 8.
        /// </summary>
        public ulong ReadUInt56()
        {
            if ((_stream.Length - _stream.Position) < 7)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(7);
            Array.Resize(ref reAr, 8);
            ulong reData = BitConverter.ToUInt64(reAr, 0);
            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt64(reData) >> 8;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadUInt56(), except that the byte order comes from the argument.
        /// </summary>
        public ulong ReadUInt56(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 7)
                return 0;
            _lastPosition = _stream.Position;
            byte[] reAr = _reader.ReadBytes(7);
            Array.Resize(ref reAr, 8);
            ulong reData = BitConverter.ToUInt64(reAr, 0);
            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt64(reData) >> 8;
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Needs 8 bytes. The big-endian path applies TypeFlipper.ConvertUInt64 to the
        /// little-endian read.
        /// </summary>
        public ulong ReadUInt64()
        {
            if ((_stream.Length - _stream.Position) < 8)
                return 0;
            _lastPosition = _stream.Position;
            ulong reData = _reader.ReadUInt64();

            if (_isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt64(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// Same as ReadUInt64(), except that the byte order comes from the argument.
        /// </summary>
        public ulong ReadUInt64(bool isBigEndian)
        {
            if ((_stream.Length - _stream.Position) < 8)
                return 0;
            _lastPosition = _stream.Position;
            ulong reData = _reader.ReadUInt64();

            if (isBigEndian)
            {
                reData = TypeFlipper.ConvertUInt64(reData);
            }
            _accessed = true;
            return reData;
        }

        /// <summary>
        /// A single unsigned byte. Returns 0 at the end of the stream without setting LastPosition
        /// or Accessed.
        /// </summary>
        public byte ReadUInt8()
        {
            if ((_stream.Length - _stream.Position) < 1)
                return 0;
            _lastPosition = _stream.Position;
            byte reData = _reader.ReadByte();

            _accessed = true;
            return reData;
        }

        /// <summary>
        /// True after any Read method has passed its length check, even if it returned an empty
        /// array. Peek and search methods do not affect it.
        /// </summary>
        public bool Accessed
        {
            get
            {
                return _accessed;
            }
        }

        /// <summary>
        /// A change affects only the overloads without a bool argument, from the next call on.
        /// </summary>
        public bool IsBigEndian
        {
            get
            {
                return _isBigEndian;
            }
            set
            {
                _isBigEndian = value;
            }
        }


        /// <summary>
        /// Offset where the last Read started; it is 0 until some Read succeeds.
        /// </summary>
        public long LastPosition
        {
            get
            {
                return _lastPosition;
            }
        }

        /// <summary>
        /// Setting it calls SetLength on the underlying stream, which truncates or extends it; that
        /// needs a stream that supports both writing and seeking.
        /// </summary>
        public long Length
        {
            get
            {
                return _stream.Length;
            }
            set
            {
                _stream.SetLength(value);
            }
        }

        /// <summary>
        /// Setting it moves the shared position used by every Read, Peek and ByteSearch call. The
        /// hex searches save and restore it.
        /// </summary>
        public long Position
        {
            get
            {
                return _stream.Position;
            }
            set
            {
                _stream.Position = value;
            }
        }

        /// <summary>
        /// ASCII-encodes value and returns the absolute offset of its first match at or after
        /// startposition, or -1. Other string types return -1 without searching. An empty value
        /// matches at startposition.
        /// </summary>
        public int SearchString(string value, StringType type, long startposition = 0)
        {
            byte[] searchData;
            switch (type)
            {
                case StringType.ASCII:
                    searchData = System.Text.Encoding.ASCII.GetBytes(value);
                    return ByteSearch(searchData, startposition);
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Loads everything from startPosition to the end into one array and restores the caller's
        /// position at once, then scans it byte by byte. Searching for "ABC" in bytes "xxABC" read
        /// from offset 10 matches at h = 2 and returns 12.
        /// </summary>
        int ByteSearch(byte[] searchData, long startPosition)
        {
            long tmpPosition = _stream.Position;
            _stream.Position = startPosition;
            // The whole remainder is held in memory, and the count is cast to int.
            byte[] readBuffers = _reader.ReadBytes((int)(_stream.Length - startPosition));
            _stream.Position = tmpPosition;
            // The bound h + searchData.Length <= readBuffers.Length keeps readBuffers[h + j] in
            // range for every j.
            for (var h = 0; h + searchData.Length <= readBuffers.Length; h++)
            {
                var j = 0;
                // j counts the consecutive bytes that match; reaching searchData.Length means a
                // full match starting at h.
                while (j < searchData.Length && readBuffers[h + j] == searchData[j])
                    j++;
                if (j == searchData.Length)
                    return (int)(startPosition + h);
            }
            return -1;
        }

        /// <summary>
        /// Parses data as hex byte pairs and scans from startPosition in 1 MiB blocks for the first
        /// match. Returns {offset, data.Length}, where the second item counts hex characters, twice
        /// the byte count, or {-1, -1}. The position is restored on both paths.
        /// </summary>
        public long[] SearchHexString(string data, bool firstFind, long startPosition=0) {
            
            long tmpPosition = _stream.Position;
            var count = data.Length;
            var expectedAr = new byte[count / 2];
            // Each pair such as "1F" becomes one byte. An odd-length string makes the last
            // Substring call throw, and a non-hex pair makes Convert.ToByte throw a
            // FormatException.
            for (var i = 0; i < count; i += 2)
            {
                var destValue = data.Substring(i, 2);
                expectedAr[i / 2] = Convert.ToByte(destValue, 16);
            }
            var bufferSize = 1024 * 1024;
            var seekPosition = startPosition;
            // Block count over the bytes after startPosition, plus one so a partial last block is
            // scanned: 2.5 MiB remaining gives 3 blocks.
            var bufferCount = (int)((_stream.Length - startPosition) / bufferSize) + 1;
            // Sized for a full block plus the pattern-length-minus-one overlap read below.
            var readBuffers = new byte[bufferSize + expectedAr.Length - 1];
            for (var i = 0; i < bufferCount; i++)
            {
                _stream.Position = seekPosition;
                // Bytes still to scan, measured from startPosition by block index and capped at
                // bufferSize; only that many positions are tried as match starts.
                long reSize = _stream.Length - (startPosition + (i * bufferSize));
                if (reSize > bufferSize)
                {
                    reSize = bufferSize;
                }
                // reads on past the buffer by the pattern's length less one, so a match that straddles two buffers is found
                long readSize = _stream.Read(readBuffers, 0, (int)reSize + expectedAr.Length - 1);
                // Read may return fewer bytes than requested, so only bytes actually read are
                // tried as match starts.
                reSize = Math.Min(reSize, readSize);
                // seekPosition advances with h, so it always equals the stream offset of
                // readBuffers[h], and after a full block it is where the next block begins.
                for (var h = 0L; h < reSize;)
                {

                    // The first byte is compared before the inner loop. An empty data string has
                    // no first byte, so this indexing throws as soon as there is a byte to scan.
                    if (readBuffers[h] == expectedAr[0])
                    {
                        var matched = true;
                        for (var j = 1; j < expectedAr.Length; j++) {
                            // A byte beyond readSize counts as a mismatch, so a pattern that would
                            // run past the end of the stream is not reported.
                            if (h + j >= readSize || readBuffers[h + j] != expectedAr[j])
                            {
                                matched = false;
                                break;
                            }
                        }
                        if (matched)
                        {
                            _stream.Position = tmpPosition;
                            // Returns the offset and data.Length: "A1B2" found at 4096 gives
                            // {4096, 4}.
                            return new long[] { seekPosition, count };
                        }
                    }
                    seekPosition++;
                    ++h;
                }
            }
            _stream.Position = tmpPosition;
            return new long[] { -1, -1};
        }

        /// <summary>
        /// Single-result form with the same hex parsing. It searches from the current Position, not
        /// a given offset, in 1 KiB blocks and returns the absolute offset of the first match or
        /// -1.
        /// </summary>
        public long SearchHexString(string data) {
            long tmpPosition = _stream.Position;
            var count = data.Length;
            var expectedAr = new byte[count / 2];
            for (var i = 0; i < count; i += 2)
            {
                var destValue = data.Substring(i, 2);
                expectedAr[i / 2] = Convert.ToByte(destValue, 16);
            }
            var bufferSize = 1024;
            var seekPosition = Position;
            // Computed from the whole length rather than the remainder. Once seekPosition reaches
            // the end, further passes get reSize 0 and scan nothing.
            var bufferCount = (int)(_stream.Length / bufferSize) + 1;
            var readBuffers = new byte[bufferSize + expectedAr.Length - 1];
           
            for (var i = 0; i < bufferCount; i++)
            {
                _stream.Position = seekPosition;
                var reSize = bufferSize;
                // The last block is shortened to the bytes left after seekPosition.
                if (_stream.Length - seekPosition < bufferSize)
                {
                    reSize = (int)(_stream.Length - seekPosition);
                }
                // reads on past the buffer by the pattern's length less one, so a match that straddles two buffers is found
                var readSize = _stream.Read(readBuffers, 0, reSize + expectedAr.Length - 1);
                // As above, seekPosition tracks the stream offset of readBuffers[h] and carries
                // over as the next block's start.
                for (var h = 0; h < reSize;)
                {

                    if (readBuffers[h] == expectedAr[0])
                    {
                        var matched = true;
                        for (var j = 1; j < expectedAr.Length; j++)
                        {
                            if (h + j >= readSize || readBuffers[h + j] != expectedAr[j])
                            {
                                matched = false;
                                break;
                            }
                        }
                        if (matched)
                        {
                            _stream.Position = tmpPosition;
                            // The caller's position is put back before returning, so a search
                            // never disturbs later reads.
                            return seekPosition;
                        }
                    }
                    seekPosition++;
                    ++h;
                }
            }
            _stream.Position = tmpPosition;
            return -1;
        }

        /// <summary>
        /// Clamps like ReadBytes, then seeks back. Returns an empty array at the end of the stream
        /// and never reverses bytes, even when IsBigEndian is set.
        /// </summary>
        public byte[] PeekBytes(int length)
        {
            byte[] reData = new byte[0];
            if ((_stream.Length - _stream.Position) > 0)
            {
                var currentPosition = _stream.Position;
                if ((_stream.Length - _stream.Position) < length)
                {
                    length = (int)(_stream.Length - _stream.Position);
                }
                reData = _reader.ReadBytes(length);
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekBytes(int), except that the bytes are reversed when the argument asks for
        /// it.
        /// </summary>
        public byte[] PeekBytes(int length, bool isBigEndien)
        {
            byte[] reData = new byte[0];
            if ((_stream.Length - _stream.Position) > 0)
            {
                var currentPosition = _stream.Position;
                if ((_stream.Length - _stream.Position) < length)
                {
                    length = (int)(_stream.Length - _stream.Position);
                }
                reData = _reader.ReadBytes(length);
                if (isBigEndien)
                {
                    Array.Reverse(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Returns 0 when fewer than 8 bytes remain. Otherwise it reads, converts if big-endian,
        /// and seeks back, leaving LastPosition and Accessed unchanged.
        /// </summary>
        public double PeekDouble()
        {
            // new byte() is 0, widened to 0.0; it is the result when the stream is too short.
            double reData = new byte();
            if ((_stream.Length - _stream.Position) >= 8)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadDouble();
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertDouble(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekDouble(), except that the byte order comes from the argument.
        /// </summary>
        public double PeekDouble(bool isBigEndian)
        {
            double reData = new byte();
            if ((_stream.Length - _stream.Position) >= 8)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadDouble();
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertDouble(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same reversal, padding and "0" rule as ReadHexString, but the position is restored
        /// before formatting, and LastPosition and Accessed stay as they were.
        /// </summary>
        public string PeekHexString(int length)
        {
            string reData = "0";
            if ((_stream.Length - _stream.Position) >= length)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(length);
                if (_isBigEndian)
                {
                    Array.Reverse(reAr);
                }
                _stream.Position = currentPosition;

                if (length < 4)
                {
                    Array.Resize(ref reAr, 4);
                }
                else if (length == 5 || length == 6)
                {
                    Array.Resize(ref reAr, 8);
                }
                reData = BitConverter.ToString(reAr).Replace("-", "");
            }
            return reData;
        }

        /// <summary>
        /// The Peek methods mirror the matching Read method's conversion. They differ in starting
        /// from 0 and returning it when short, and in seeking back to where they started.
        /// </summary>
        public short PeekInt16()
        {
            short reData = new byte();
            if ((_stream.Length - _stream.Position) >= 2)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadInt16();
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt16(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekInt16(), except that the byte order comes from the argument.
        /// </summary>
        public short PeekInt16(bool isBigEndian)
        {
            short reData = new byte();
            if ((_stream.Length - _stream.Position) >= 2)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadInt16();
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt16(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same sign extension as ReadInt24: with bytes FE FF FF ahead, on a little-endian host it
        /// returns -2, and the position does not move.
        /// </summary>
        public int PeekInt24()
        {
            int reData = new byte();
            if ((_stream.Length - _stream.Position) >= 3)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(3);
                Array.Resize(ref reAr, 4);
                reData = (BitConverter.ToInt32(reAr, 0) << 8) >> 8;
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt32(reData) >> 8;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekInt24(), except that the argument chooses the big-endian branch.
        /// </summary>
        public int PeekInt24(bool isBigEndian)
        {
            int reData = new byte();
            if ((_stream.Length - _stream.Position) >= 3)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(3);
                Array.Resize(ref reAr, 4);
                reData = (BitConverter.ToInt32(reAr, 0) << 8) >> 8;
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt32(reData) >> 8;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Needs 4 bytes and returns 0 otherwise, restoring the position after reading.
        /// </summary>
        public int PeekInt32()
        {
            int reData = new byte();
            if ((_stream.Length - _stream.Position) >= 4)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadInt32();
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt32(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekInt32(), except that the byte order comes from the argument.
        /// </summary>
        public int PeekInt32(bool isBigEndian)
        {
            int reData = new byte();
            if ((_stream.Length - _stream.Position) >= 4)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadInt32();
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt32(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Five-byte peek with the same &lt;&lt; 24 and &gt;&gt; 24 sign extension as ReadInt40, so
        /// bytes FF FF FF FF FF give -1.
        /// </summary>
        public long PeekInt40()
        {
            long reData = new byte();
            if ((_stream.Length - _stream.Position) >= 5)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(5);
                Array.Resize(ref reAr, 8);
                reData = (BitConverter.ToInt64(reAr, 0) << 24) >> 24;
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt64(reData) >> 24;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekInt40(), except that the argument chooses the big-endian branch.
        /// </summary>
        public long PeekInt40(bool isBigEndian)
        {
            long reData = new byte();
            if ((_stream.Length - _stream.Position) >= 5)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(5);
                Array.Resize(ref reAr, 8);
                reData = (BitConverter.ToInt64(reAr, 0) << 24) >> 24;
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt64(reData) >> 24;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Six-byte peek: the shift is 16, so bit 47 becomes the sign, as in ReadInt48.
        /// </summary>
        public long PeekInt48()
        {
            long reData = new byte();
            if ((_stream.Length - _stream.Position) >= 6)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(6);
                Array.Resize(ref reAr, 8);
                reData = (BitConverter.ToInt64(reAr, 0) << 16) >> 16;
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt64(reData) >> 16;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekInt48(), except that the byte order comes from the argument.
        /// </summary>
        public long PeekInt48(bool isBigEndian)
        {
            long reData = new byte();
            if ((_stream.Length - _stream.Position) >= 6)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(6);
                Array.Resize(ref reAr, 8);
                reData = (BitConverter.ToInt64(reAr, 0) << 16) >> 16;
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt64(reData) >> 16;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Seven-byte peek: the shift is 8, so bit 55 becomes the sign, as in ReadInt56.
        /// </summary>
        public long PeekInt56()
        {
            long reData = new byte();
            if ((_stream.Length - _stream.Position) >= 7)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(7);
                Array.Resize(ref reAr, 8);
                reData = (BitConverter.ToInt64(reAr, 0) << 8) >> 8;
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt64(reData) >> 8;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekInt56(), except that the byte order comes from the argument.
        /// </summary>
        public long PeekInt56(bool isBigEndian)
        {
            long reData = new byte();
            if ((_stream.Length - _stream.Position) >= 7)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(7);
                Array.Resize(ref reAr, 8);
                reData = (BitConverter.ToInt64(reAr, 0) << 8) >> 8;
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt64(reData) >> 8;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Needs 8 bytes. The big-endian path uses TypeFlipper.ConvertInt64, and the position is
        /// restored afterwards.
        /// </summary>
        public long PeekInt64()
        {
            long reData = new byte();
            if ((_stream.Length - _stream.Position) >= 8)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadInt64();
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt64(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekInt64(), except that the byte order comes from the argument.
        /// </summary>
        public long PeekInt64(bool isBigEndian)
        {
            long reData = new byte();
            if ((_stream.Length - _stream.Position) >= 8)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadInt64();
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertInt64(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Returns 0 at the end of the stream; a byte 0x80 peeks as -128.
        /// </summary>
        public sbyte PeekInt8()
        {
            sbyte reData = new sbyte();
            if ((_stream.Length - _stream.Position) > 0)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadSByte();

                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Needs 4 bytes. The float goes through TypeFlipper.ConvertFloat when big-endian, and the
        /// position is restored.
        /// </summary>
        public float PeekSingle()
        {
            float reData = new byte();
            if ((_stream.Length - _stream.Position) >= 4)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadSingle();

                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertFloat(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekSingle(), except that the byte order comes from the argument.
        /// </summary>
        public float PeekSingle(bool isBigEndian)
        {
            float reData = new byte();
            if ((_stream.Length - _stream.Position) >= 4)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadSingle();

                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertFloat(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Like ReadString for ASCII, but it restores the position afterwards. Unlike the numeric
        /// peeks it has no length check, so near the end the text is shorter than length.
        /// </summary>
        public string PeekString(StringType stringType, int length)
        {
            switch (stringType)
            {
                case StringType.ASCII:
                    var tmpPosition = Position;
                    var reData = System.Text.Encoding.ASCII.GetString(_reader.ReadBytes(length));
                    _stream.Position = tmpPosition;
                    return reData;
                default:
                    return "NotSupported";
            }
        }

        /// <summary>
        /// Needs 2 bytes and returns 0 otherwise, restoring the position after reading.
        /// </summary>
        public ushort PeekUInt16()
        {
            ushort reData = new byte();
            if ((_stream.Length - _stream.Position) >= 2)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadUInt16();

                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt16(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekUInt16(), except that the byte order comes from the argument.
        /// </summary>
        public ushort PeekUInt16(bool isBigEndian)
        {
            ushort reData = new byte();
            if ((_stream.Length - _stream.Position) >= 2)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadUInt16();

                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt16(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Unsigned 24-bit peek: zero top byte and no sign extension, so bytes FE FF FF give
        /// 16777214.
        /// </summary>
        public uint PeekUInt24()
        {
            uint reData = new byte();
            if ((_stream.Length - _stream.Position) >= 3)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(3);
                Array.Resize(ref reAr, 4);
                reData = BitConverter.ToUInt32(reAr, 0);
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt32(reData) >> 8;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekUInt24(), except that the argument chooses the big-endian branch.
        /// </summary>
        public uint PeekUInt24(bool isBigEndian)
        {
            uint reData = new byte();
            if ((_stream.Length - _stream.Position) >= 3)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(3);
                Array.Resize(ref reAr, 4);
                reData = BitConverter.ToUInt32(reAr, 0);
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt32(reData) >> 8;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Needs 4 bytes and returns 0 otherwise; the big-endian path applies
        /// TypeFlipper.ConvertUInt32.
        /// </summary>
        public uint PeekUInt32()
        {
            uint reData = new byte();
            if ((_stream.Length - _stream.Position) >= 4)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadUInt32();

                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt32(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekUInt32(), except that the byte order comes from the argument.
        /// </summary>
        public uint PeekUInt32(bool isBigEndian)
        {
            uint reData = new byte();
            if ((_stream.Length - _stream.Position) >= 4)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadUInt32();

                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt32(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Unsigned 40-bit peek: zero padding, no sign extension, and a zero-filling &gt;&gt; 24 in
        /// the big-endian branch.
        /// </summary>
        public ulong PeekUInt40()
        {
            ulong reData = new byte();
            if ((_stream.Length - _stream.Position) >= 5)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(5);
                Array.Resize(ref reAr, 8);
                reData = BitConverter.ToUInt64(reAr, 0);
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt64(reData) >> 24;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekUInt40(), except that the argument chooses the big-endian branch.
        /// </summary>
        public ulong PeekUInt40(bool isBigEndian)
        {
            ulong reData = new byte();
            if ((_stream.Length - _stream.Position) >= 5)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(5);
                Array.Resize(ref reAr, 8);
                reData = BitConverter.ToUInt64(reAr, 0);
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt64(reData) >> 24;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Unsigned 48-bit peek: two zero pad bytes, and the big-endian branch shifts right by 16.
        /// </summary>
        public ulong PeekUInt48()
        {
            ulong reData = new byte();
            if ((_stream.Length - _stream.Position) >= 6)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(6);
                Array.Resize(ref reAr, 8);
                reData = BitConverter.ToUInt64(reAr, 0);
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt64(reData) >> 16;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekUInt48(), except that the byte order comes from the argument.
        /// </summary>
        public ulong PeekUInt48(bool isBigEndian)
        {
            ulong reData = new byte();
            if ((_stream.Length - _stream.Position) >= 6)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(6);
                Array.Resize(ref reAr, 8);
                reData = BitConverter.ToUInt64(reAr, 0);
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt64(reData) >> 16;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Unsigned 56-bit peek: one zero pad byte, and the big-endian branch shifts right by 8.
        /// </summary>
        public ulong PeekUInt56()
        {
            ulong reData = new byte();
            if ((_stream.Length - _stream.Position) >= 7)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(7);
                Array.Resize(ref reAr, 8);
                reData = BitConverter.ToUInt64(reAr, 0);
                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt64(reData) >> 8;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekUInt56(), except that the byte order comes from the argument.
        /// </summary>
        public ulong PeekUInt56(bool isBigEndian)
        {
            ulong reData = new byte();
            if ((_stream.Length - _stream.Position) >= 7)
            {
                var currentPosition = _stream.Position;
                byte[] reAr = _reader.ReadBytes(7);
                Array.Resize(ref reAr, 8);
                reData = BitConverter.ToUInt64(reAr, 0);
                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt64(reData) >> 8;
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Needs 8 bytes; the big-endian path applies TypeFlipper.ConvertUInt64 before the position
        /// is restored.
        /// </summary>
        public ulong PeekUInt64()
        {
            ulong reData = new byte();
            if ((_stream.Length - _stream.Position) >= 8)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadUInt64();

                if (_isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt64(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Same as PeekUInt64(), except that the byte order comes from the argument.
        /// </summary>
        public ulong PeekUInt64(bool isBigEndian)
        {
            ulong reData = new byte();
            if ((_stream.Length - _stream.Position) >= 8)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadUInt64();

                if (isBigEndian)
                {
                    reData = TypeFlipper.ConvertUInt64(reData);
                }
                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Returns 0 at the end of the stream, so a stored zero byte and the end look alike unless
        /// Length and Position are compared.
        /// </summary>
        public byte PeekUInt8()
        {
            byte reData = new byte();
            if ((_stream.Length - _stream.Position) > 0)
            {
                var currentPosition = _stream.Position;
                reData = _reader.ReadByte();

                _stream.Position = currentPosition;
            }
            return reData;
        }

        /// <summary>
        /// Closes the stream only when this reader created it; a stream passed to the Stream
        /// constructor stays open for its caller.
        /// </summary>
        public void Close()
        {
            if (_isStreamOwner)
            {
                _stream.Close();
            }
        }
        /// <summary>
        /// Follows the same ownership rule as Close.
        /// </summary>
        public void Dispose()
        {
            if (_isStreamOwner)
            {
                _stream.Dispose();
            }
        }
        /// <summary>
        /// Flushes the stream whether or not this reader owns it.
        /// </summary>
        public void Flush()
        {
            _stream.Flush();
        }
    }
    /// <summary>
    /// Picks the text encoding for ReadString, PeekString and SearchString. Only ASCII is handled
    /// there; UTF falls to their default branch.
    /// </summary>
    public enum StringType
    {
        ASCII = 0,
        UTF = 1
    }
}

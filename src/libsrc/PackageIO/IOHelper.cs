/*
 * Declares the choices for byte order, stream kind, string encoding and numeric width used across
 * PackageIO.
 */
using System;

namespace PackageIO
{
    public enum Endian
    {
        Big,
        Little
    }

    public enum StreamType
    {
        GenericStream,
        FileStream,
        MemoryStream
    }

    public enum StringType
    {
        ASCII,
        Unicode,
        BigEndianUnicode,
        Hexadecimal
    }

    public enum IntegerType
    {
        Int8,
        UInt8,
        Int16,
        UInt16,
        Int24,
        UInt24,
        Int32,
        UInt32,
        Int40,
        UInt40,
        Int48,
        UInt48,
        Int56,
        UInt56,
        Int64,
        UInt64,
        /// <summary>
        /// Single and Double come after the sixteen integer widths, so their implicit values are 16
        /// and 17.
        /// </summary>
        Single,
        Double
    }
}

/*
 * Reverses the byte order of integers, floats and doubles. Wider integer swaps are built from
 * narrower ones, and signed and floating values are swapped through their raw bits.
 */
using System;

namespace Isolib.IOPackage
{
    public static class TypeFlipper
    {
        public static short ConvertInt16(short value)
        {
            return (short)ConvertUInt16((ushort)value);
        }

        public static ushort ConvertUInt16(ushort value)
        {
            // The shifts promote to int and the cast drops bits above 16, so 0x1234 becomes
            // 0x3412.
            return (ushort)((value >> 8) | (value << 8));
        }

        public static int ConvertInt32(int value)
        {
            return (int)ConvertUInt32((uint)value);
        }

        public static uint ConvertUInt32(uint value)
        {
            // The swapped low half moves to the top, so 0x11223344 becomes 0x44332211.
            return ((uint)ConvertUInt16((ushort)value) << 16) | ConvertUInt16((ushort)(value >> 16));
        }

        public static long ConvertInt64(long value)
        {
            return (long)ConvertUInt64((ulong)value);
        }

        public static ulong ConvertUInt64(ulong value)
        {
            return ((ulong)ConvertUInt32((uint)value) << 32) | ConvertUInt32((uint)(value >> 32));
        }

        public static float ConvertFloat(float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }

        public static double ConvertDouble(double value)
        {
            // Swaps the raw 64-bit pattern, so the value is never converted numerically along the
            // way.
            return BitConverter.Int64BitsToDouble(ConvertInt64(BitConverter.DoubleToInt64Bits(value)));
        }
    }
}

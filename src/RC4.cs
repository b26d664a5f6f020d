/*
 * Implements the RC4 stream cipher. Setting Key fills a 256-entry state with 0 to 255 and shuffles
 * it with the key. Each TransformBlock call then XORs bytes in place with the keystream. The state
 * and the two positions persist between calls, so data fed in pieces gives the same result as one
 * call over the whole. The same operation both encrypts and decrypts. Reset rebuilds the state
 * from the stored key, and Clone copies the running state so that a separate object can continue
 * the stream.
 */
using System;

namespace Isolib.Encryptions
{
	public partial class RC4 : IDisposable, ICloneable
	{
		/// <summary>
		/// A permutation of 0 to 255 once keyed; stored as uint, but every entry fits a byte. Null
		/// until Key is assigned.
		/// </summary>
		private uint[] state;

		/// <summary>
		/// The caller's array itself, not a copy, so changing it later changes what Reset rebuilds.
		/// </summary>
		private byte[] key;

		/// <summary>
		/// The i position of the generator, kept in 0 to 255 by masking.
		/// </summary>
		private int counter;

		private int keyLength;

		/// <summary>
		/// The j position; used while keying and while generating, and zeroed between the two.
		/// </summary>
		private int index;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RC4()
		{
			// Leaves state null, so Key must be set before any transform, or the transform throws
			// NullReferenceException.
			PrepareCipher();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RC4(ref byte[] Key)
		{
			ReleaseCipher(this);
			// Goes through the property so the state is keyed at once.
			this.Key = Key;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeState()
		{
			checked
			{
				state = new uint[256];
				int num = 0;
				do
				{
					// Identity fill: entry n holds n.
					state[num] = GetStateWord(num);
					num++;
				}
				while (num <= 255);
				counter = 0;
				index = 0;
				num = 0;
				do
				{
					// With key {1, 2}: at num 0, index becomes 0+0+1 = 1 and entries 0 and 1 swap,
					// giving 1, 0, 2, 3. At num 1, index becomes 1+0+2 = 3 and entries 1 and 3
					// swap, giving 1, 3, 2, 0. An empty key makes num % keyLength divide by zero.
					index = GetIndexFromLong((index + state[num] + key[num % keyLength]) & 0xFF);
					SwapWords(state, num, index);
					num++;
				}
				while (num <= 255);
				// Generation starts with both positions at zero.
				index = 0;
			}
		}

		public byte[] Key
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return key;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				key = value;
				// A null value throws here; an empty array passes but fails inside
				// InitializeState.
				keyLength = key.Length;
				InitializeState();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void TransformBlock(ref byte[] Data, int Index, int Count)
		{
			checked
			{
				// A Count of 0 gives Index - 1, so the loop body does not run.
				int num = Index + Count - 1;
				for (int i = Index; i <= num; i++)
				{
					counter = (counter + 1) & 0xFF;
					index = GetIndexFromLong((index + state[counter]) & 0xFF);
					SwapWords(state, counter, index);
					// Masking keeps the lookup in 0 to 255, and entries never exceed 255, so the
					// checked byte cast cannot overflow.
					Data[i] = (byte)(Data[i] ^ ExtractByte(state[(state[counter] + state[index]) & 0xFF]));
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void TransformBlock(ref byte[] Data, int Count)
		{
			TransformBlock(ref Data, 0, Count);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void TransformBlock(ref byte[] Data)
		{
			TransformBlock(ref Data, 0, Data.Length);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void TransformFinalBlock(ref byte[] Data, int Index, int Count)
		{
			// Same keystream step as TransformBlock; the state is not wiped, so later calls
			// continue the stream.
			TransformBlock(ref Data, Index, Count);
			FreeHandle(this);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void TransformFinalBlock(ref byte[] Data, int Count)
		{
			TransformFinalBlock(ref Data, 0, Count);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void TransformFinalBlock(ref byte[] Data)
		{
			TransformFinalBlock(ref Data, 0, Data.Length);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Reset()
		{
			// The next byte processed uses the first keystream byte again.
			InitializeState();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public object Clone()
		{
			RC4 copy = new RC4();
			// New copies of key and state let the two objects advance separately; before Key is
			// set, key.Clone throws NullReferenceException.
			copy.key = (byte[])key.Clone();
			copy.keyLength = keyLength;
			copy.counter = counter;
			copy.index = index;
			copy.state = new uint[256];
			CopyState(copy.state, state, 256);
			return copy;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void PrepareCipher()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ReleaseCipher(object target)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static uint GetStateWord(int value)
		{
			return checked((uint)value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static uint RotateWord(uint value)
		{
			return value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static uint GetWordFromLong(long value)
		{
			return checked((uint)value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SwapWords(uint[] words, int first, int second)
		{
			uint num = words[first];
			words[first] = words[second];
			words[second] = num;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetByteCount(uint value)
		{
			return checked((int)value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetIndexFromLong(long value)
		{
			return checked((int)value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static byte ExtractByte(uint value)
		{
			return checked((byte)value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void CopyKeyRange(object source, int sourceIndex, object destination, int destinationIndex, int length)
		{
			// Array.Copy widens each byte to a uint across the two element types.
			Array.Copy((byte[])source, sourceIndex, (uint[])destination, destinationIndex, length);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void CopyState(object destination, object source, object length)
		{
			// Copies the first length entries; Clone passes 256.
			Array.Copy((uint[])source, (uint[])destination, (int)length);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AdvanceCounter(object words, long value)
		{
			((uint[])words)[GetIndexFromLong(value) & 255] = GetWordFromLong(value + 0xFF);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetCipherHandle(object words, object source)
		{
			return ((uint[])words)[GetByteCount(((uint[])source)[1])];
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void FreeHandle(object target)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetHandleSize(object target)
		{
			// Clearing the sign bit keeps the result non-negative.
			return ((RC4)target).GetHashCode() & int.MaxValue;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void RequestCollection(int generation, GCCollectionMode mode)
		{
			// Forwards to GC.Collect with the given generation and mode.
			GC.Collect(generation, mode);
		}
	}
}

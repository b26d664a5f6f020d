/*
 * Compresses or expands a byte range with the raw Deflate format, and a Mode value picks the
 * direction. Each TransformBlock call builds new in-memory streams, runs the whole range through a
 * DeflateStream, disposes it and returns the collected bytes as a new array. The shorter overloads
 * only supply the offset and length. The latest DeflateStream stays in the stream field, so
 * Dispose just disposes it again. Failures are not thrown to the caller: the Visual Basic
 * project-error slot records them, they are cleared at once, and the call returns null.
 */
using System;
using System.IO;
using System.IO.Compression;
using Microsoft.VisualBasic.CompilerServices;

namespace PackageIO.Compression
{
	public partial class Deflate
	{
		/// <summary>
		/// Holds the stream from the most recent call, already disposed unless that call failed
		/// midway; null before the first call.
		/// </summary>
		private DeflateStream stream;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Deflate()
		{
			PrepareState();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] TransformBlock(byte[] Buffer, uint Index, uint Length, Mode Mode)
		{
			// Checked casts make an Index or Length above int.MaxValue throw OverflowException,
			// which the catch turns into a null result.
			checked
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream();
					switch (Mode)
					{
						case Mode.Compress:
							stream = new DeflateStream(memoryStream, CompressionMode.Compress);
							stream.Write(Buffer, (int)Index, (int)Length);
							// Disposing the compressor writes its final block into memoryStream,
							// so it must come before ToArray; ToArray still works on the now
							// closed MemoryStream.
							Commit(stream);
							break;
						case Mode.Decompress:
						{
							// Reads only Length bytes from Index without copying the input array.
							stream = new DeflateStream(new MemoryStream(Buffer, (int)Index, (int)Length), CompressionMode.Decompress);
							byte[] array = new byte[4096];
							int count;
							// Gathers output of any size 4096 bytes at a time until Read reports
							// 0.
							while ((count = ReadBlock(stream, array, 0, array.Length)) > 0)
							{
								memoryStream.Write(array, 0, count);
							}
							Commit(stream);
							break;
						}
						default:
							// Undefined, or any value outside the enum, returns the caller's own
							// array untouched, ignoring Index and Length.
							return Buffer;
					}
					return memoryStream.ToArray();
				}
				catch (Exception ex)
				{
					// Records and at once clears the project error, so bad compressed data or an
					// Index past the buffer end both show up only as null.
					SetError(ex);
					ClearError(this);
					return null;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] TransformBlock(byte[] Buffer, uint Length, Mode Mode)
		{
			return TransformBlock(Buffer, 0u, Length, Mode);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] TransformBlock(byte[] Buffer, Mode Mode)
		{
			checked
			{
				// A null Buffer throws here, outside the try of the four-argument overload, so it
				// is not turned into null.
				return TransformBlock(Buffer, 0u, (uint)Buffer.Length, Mode);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Commit skips a null field, so this does nothing before the first transform;
			// disposing an already disposed stream again has no effect.
			Commit(stream);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void PrepareState()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Rewind(object stream)
		{
			((Stream)stream).Seek(0L, SeekOrigin.Begin);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetCount(object stream)
		{
			// Reads up to 4096 bytes into a throwaway buffer and reports only how many arrived.
			return ((Stream)stream).Read(new byte[4095 + 1], 0, 4095 + 1);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void WriteByte(object stream, byte value)
		{
			((Stream)stream).WriteByte(value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Flush(object stream)
		{
			((Stream)stream).Flush();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetError(object exception)
		{
			ProjectData.SetProjectError((Exception)exception);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ClearError(object target)
		{
			ProjectData.ClearProjectError();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static long GetPosition(object stream)
		{
			// Math.Round rounds halves to even: a length of 25 gives 2.5, which becomes 2.
			return checked((long)Math.Round(((Stream)stream).Length / 10.0));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int ReadBlock(object stream, object buffer, int offset, int count)
		{
			return ((Stream)stream).Read((byte[])buffer, offset, count);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object TransformHandle(object target, object buffer, uint Index, uint Length, Mode Mode)
		{
			return ((Deflate)target).TransformBlock((byte[])buffer, Index, Length, Mode);
		}

		/// <summary>
		/// The null-conditional call makes null a no-op; a non-null object that is not IDisposable
		/// throws InvalidCastException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Commit(object target)
		{
			((IDisposable)target)?.Dispose();
		}
	}
	public enum Mode
	{
		/// <summary>
		/// Zero, so a default Mode value takes the pass-through branch.
		/// </summary>
		Undefined,
		Compress,
		Decompress
	}
}

/*
 * Compresses or expands a byte range in the gzip format and takes its direction from the Mode enum
 * shared with the Deflate class. A call creates a MemoryStream for the output and wraps it, or a
 * view of the input range, in a GZipStream. It moves all the bytes through, disposes the
 * GZipStream and returns a new array. Its output carries the gzip header and trailer, so the raw
 * Deflate class cannot decode it, and the reverse also holds. Any exception inside the transform
 * is recorded in the Visual Basic project-error slot, cleared again, and reported to the caller
 * only as a null return.
 */
using System;
using System.IO;
using System.IO.Compression;
using Microsoft.VisualBasic.CompilerServices;

namespace PackageIO.Compression
{
	public partial class GZip
	{
		/// <summary>
		/// Keeps the stream of the latest call, normally disposed already; Dispose disposes it once
		/// more.
		/// </summary>
		private GZipStream stream;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GZip()
		{
			PrepareGzip();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] TransformBlock(byte[] Buffer, uint Index, uint Length, Mode Mode)
		{
			checked
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream();
					switch (Mode)
					{
						case Mode.Compress:
							// The gzip writer targets memoryStream, which it closes when disposed.
							stream = new GZipStream(memoryStream, CompressionMode.Compress);
							stream.Write(Buffer, (int)Index, (int)Length);
							// The trailer is written only on disposal, which is why this precedes
							// ToArray.
							CommitGzip(stream);
							break;
						case Mode.Decompress:
						{
							// A MemoryStream view over just the Index..Index+Length slice, so
							// bytes outside it are never read.
							stream = new GZipStream(new MemoryStream(Buffer, (int)Index, (int)Length), CompressionMode.Decompress);
							byte[] array = new byte[4096];
							int count;
							// Loops until Read returns 0, appending each chunk of at most 4096
							// bytes.
							while ((count = ReadGzipBlock(stream, array, 0, array.Length)) > 0)
							{
								memoryStream.Write(array, 0, count);
							}
							CommitGzip(stream);
							break;
						}
						default:
							// Any mode other than Compress or Decompress returns the very same
							// input array.
							return Buffer;
					}
					return memoryStream.ToArray();
				}
				catch (Exception ex)
				{
					// Callers cannot tell which error happened; the project error is cleared
					// before returning null.
					SetGzipError(ex);
					ClearGzipError(this);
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
				// Buffer.Length is read outside any try, so a null buffer throws to the caller.
				return TransformBlock(Buffer, 0u, (uint)Buffer.Length, Mode);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Harmless on null and on a stream that is already disposed.
			CommitGzip(stream);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void PrepareGzip()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void RewindGzip(object stream)
		{
			((Stream)stream).Seek(0L, SeekOrigin.Begin);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetGzipCount(object stream)
		{
			return ((Stream)stream).Read(new byte[4095 + 1], 0, 4095 + 1);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void WriteGzipByte(object stream, byte value)
		{
			((Stream)stream).WriteByte(value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void FlushGzip(object stream)
		{
			((Stream)stream).Flush();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetGzipError(object exception)
		{
			ProjectData.SetProjectError((Exception)exception);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ClearGzipError(object target)
		{
			ProjectData.ClearProjectError();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static long GetGzipPosition(object stream)
		{
			// Half-way values round to even: length 35 gives 3.5, rounding to 4.
			return checked((long)Math.Round(((Stream)stream).Length / 10.0));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int ReadGzipBlock(object stream, object buffer, int offset, int count)
		{
			return ((Stream)stream).Read((byte[])buffer, offset, count);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GzipTransformHandle(object target, object buffer, uint Index, uint Length, Mode Mode)
		{
			return ((GZip)target).TransformBlock((byte[])buffer, Index, Length, Mode);
		}

		/// <summary>
		/// Null does nothing; an object without IDisposable throws InvalidCastException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void CommitGzip(object target)
		{
			((IDisposable)target)?.Dispose();
		}
	}
}

// Stand-in for the LZMA SDK's coder classes that CompressProcess calls; the compression itself is handed on to SharpCompress.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
	public interface ICodeProgress
	{
		void SetProgress(long inSize, long outSize);
	}
}

namespace SevenZip.Compression.LZMA
{
	public class Encoder
	{
		/// <summary>
		/// This encoder always codes and writes the properties of LzmaEncoderProperties.Default.
		/// The LZMA SDK's Encoder instead takes the dictionary size and lc, lp and pb through
		/// SetCoderProperties.
		/// </summary>
		private readonly LzmaEncoderProperties _properties = LzmaEncoderProperties.Default;

		/// <summary>Writes the 5 property bytes: (pb * 5 + lp) * 9 + lc, then the dictionary size.</summary>
		public void WriteCoderProperties(Stream outStream)
		{
			using (LzmaStream probe = new LzmaStream(_properties, false, Stream.Null))
			{
				outStream.Write(probe.Properties, 0, 5);
			}
		}

		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			// The stub never calls progress, while the LZMA SDK's Encoder.Code reports to it as it
			// codes.
			LzmaStream coder = new LzmaStream(_properties, false, new KeepOpenStream(outStream));
			inStream.CopyTo(coder);
			coder.Dispose();
		}
	}

	public class Decoder
	{
		private byte[] _properties;

		public void SetDecoderProperties(byte[] properties)
		{
			// lc, lp and pb come from one byte and cannot exceed 9 * 5 * 5 combinations.
			if (properties == null || properties.Length < 5 || properties[0] >= 9 * 5 * 5)
			{
				throw new InvalidParamException();
			}
			_properties = properties;
		}

		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			using (LzmaStream coder = new LzmaStream(_properties, inStream, -1, outSize))
			{
				byte[] buffer = new byte[4096];
				long left = outSize;
				while (left != 0)
				{
					int want = left < 0 || left > buffer.Length ? buffer.Length : (int)left;
					int read = coder.Read(buffer, 0, want);
					if (read <= 0)
					{
						if (left > 0)
						{
							throw new DataErrorException();
						}
						break;
					}
					outStream.Write(buffer, 0, read);
					if (left > 0)
					{
						left -= read;
					}
				}
			}
		}
	}

	/// <summary>Lets the coder finish its stream without closing the caller's.</summary>
	internal sealed class KeepOpenStream : Stream
	{
		private readonly Stream _inner;
		public KeepOpenStream(Stream inner) { _inner = inner; }
		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { return _inner.Length; } }
		public override long Position { get { return _inner.Position; } set { throw new NotSupportedException(); } }
		public override void Flush() { _inner.Flush(); }
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { _inner.Write(buffer, offset, count); }
	}
}

namespace SevenZip.Compression.RangeCoder
{
	/// <summary>The range decoder that BitTreeDecoder drives.</summary>
	public class Decoder
	{
		public const uint kTopValue = 1u << 24;
		public uint Range;
		public uint Code;
		public Stream Stream;

		public void Init(Stream stream)
		{
			Stream = stream;
			Code = 0;
			Range = 0xFFFFFFFFu;
			for (int i = 0; i < 5; i++)
			{
				Code = (Code << 8) | (byte)Stream.ReadByte();
			}
		}
	}

	/// <summary>One adaptive bit probability, 11 bits wide, moved by 1/32 after each bit.</summary>
	public struct BitDecoder
	{
		private const int kNumBitModelTotalBits = 11;
		private const uint kBitModelTotal = 1u << kNumBitModelTotalBits;
		private const int kNumMoveBits = 5;
		private uint Prob;

		public void Init()
		{
			Prob = kBitModelTotal >> 1;
		}

		public uint Decode(Decoder rangeDecoder)
		{
			uint bound = (rangeDecoder.Range >> kNumBitModelTotalBits) * Prob;
			uint bit;
			if (rangeDecoder.Code < bound)
			{
				rangeDecoder.Range = bound;
				Prob += (kBitModelTotal - Prob) >> kNumMoveBits;
				bit = 0;
			}
			else
			{
				rangeDecoder.Range -= bound;
				rangeDecoder.Code -= bound;
				Prob -= Prob >> kNumMoveBits;
				bit = 1;
			}
			if (rangeDecoder.Range < Decoder.kTopValue)
			{
				rangeDecoder.Code = (rangeDecoder.Code << 8) | (byte)rangeDecoder.Stream.ReadByte();
				rangeDecoder.Range <<= 8;
			}
			return bit;
		}
	}
}

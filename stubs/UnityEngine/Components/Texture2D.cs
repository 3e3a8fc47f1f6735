// Engine stand-in: Texture2D (nothing is drawn; image files are read for their size, PNGs are written blank or as loaded).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// A 2D texture. LoadImage reads the real width and height from PNG or JPEG data and keeps the
	/// bytes; EncodeToPNG gives the loaded PNG bytes back unchanged, or else writes a valid PNG of
	/// this size with blank (transparent) pixels.
	/// </summary>
	public sealed class Texture2D : Texture
	{
		private byte[] loadedPng;

		// A blank texture (Resources placeholder).
		internal Texture2D()
		{
		}

		public Texture2D(int width, int height)
			: base(width, height)
		{
		}

		/// <summary>Reads the size from PNG or JPEG data; false (size unchanged) if the data is neither.</summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (data == null)
			{
				return false;
			}
			if (ReadPngSize(data, out w, out h))
			{
				loadedPng = (byte[])data.Clone();
			}
			else if (ReadJpegSize(data, out w, out h))
			{
				loadedPng = null;
			}
			else
			{
				return false;
			}
			widthValue = w;
			heightValue = h;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			if (loadedPng != null)
			{
				return (byte[])loadedPng.Clone();
			}
			return WriteBlankPng(Math.Max(1, widthValue), Math.Max(1, heightValue));
		}

		private static bool ReadPngSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (d.Length < 24)
			{
				return false;
			}
			for (int i = 0; i < signature.Length; i++)
			{
				if (d[i] != signature[i])
				{
					return false;
				}
			}
			if (d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R')
			{
				return false;
			}
			w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
			h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
			return w > 0 && h > 0;
		}

		private static bool ReadJpegSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
			{
				return false;
			}
			int p = 2;
			while (p + 3 < d.Length)
			{
				if (d[p] != 0xFF)
				{
					return false;
				}
				byte marker = d[p + 1];
				if (marker == 0xFF)
				{
					p++;
					continue;
				}
				if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
				{
					p += 2;
					continue;
				}
				if (marker == 0xD9 || marker == 0xDA)
				{
					return false;
				}
				int length = (d[p + 2] << 8) | d[p + 3];
				bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
				if (frame)
				{
					if (p + 8 >= d.Length)
					{
						return false;
					}
					h = (d[p + 5] << 8) | d[p + 6];
					w = (d[p + 7] << 8) | d[p + 8];
					return w > 0 && h > 0;
				}
				p += 2 + length;
			}
			return false;
		}

		// A valid PNG: 8-bit RGBA, every pixel transparent black.
		private static byte[] WriteBlankPng(int w, int h)
		{
			MemoryStream file = new MemoryStream();
			file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			PutInt(header, 0, w);
			PutInt(header, 4, h);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(file, "IHDR", header);
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 4];
				for (int y = 0; y < h; y++)
				{
					z.Write(row, 0, row.Length);
				}
			}
			WriteChunk(file, "IDAT", compressed.ToArray());
			WriteChunk(file, "IEND", new byte[0]);
			return file.ToArray();
		}

		private static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] length = new byte[4];
			PutInt(length, 0, data.Length);
			s.Write(length, 0, 4);
			byte[] typeAndData = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++)
			{
				typeAndData[i] = (byte)type[i];
			}
			Array.Copy(data, 0, typeAndData, 4, data.Length);
			s.Write(typeAndData, 0, typeAndData.Length);
			byte[] crc = new byte[4];
			PutInt(crc, 0, (int)Crc32(typeAndData));
			s.Write(crc, 0, 4);
		}

		private static uint[] crcTable;

		private static uint Crc32(byte[] data)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
			{
				crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}
}

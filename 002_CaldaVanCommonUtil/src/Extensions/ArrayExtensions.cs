using System;

namespace CaldaVan.CommonUtil.Extensions
{
	/// <summary>
	/// Simple class containing extension methods for the array classes.
	/// </summary>
	public static class ArrayExtensions
	{
		/// <summary>
		/// Convert an array of bytes to a hex string
		/// </summary>
		/// <param name="bytes">Array of bytes to convert</param>
		/// <returns>String containing the hex representation of the bytes</returns>
		public static string ToUpperHexString(this byte[] bytes)
		{
			if (bytes == null) throw new ArgumentNullException("bytes");
			byte b;
			// Two chars per byte; an empty array gives an empty string.
			char[] c = new char[bytes.Length * 2];
			// ci also moves once inside the body, so it steps by two per byte.
			for (int bi = 0, ci = 0; bi < bytes.Length; bi++, ci++)
			{
				b = (byte)(bytes[bi] >> 4);
				// 55 maps 10..15 to 'A'..'F' and 0x30 maps 0..9 to '0'..'9'; 0xAB gives "AB".
				c[ci] = (char)(b + (b > 9 ? 55 : 0x30));
				b = (byte)(bytes[bi] & 0xF);
				c[++ci] = (char)(b + (b > 9 ? 55 : 0x30));
			}
			return new string(c);
		}

		/// <summary>
		/// Convert an array of bytes to a hex string
		/// </summary>
		/// <param name="bytes">Array of bytes to convert</param>
		/// <returns>String containing the hex representation of the bytes</returns>
		public static string ToLowerHexString(this byte[] bytes)
		{
			if (bytes == null) throw new ArgumentNullException("bytes");
			byte b;
			char[] c = new char[bytes.Length * 2];
			for (int bi = 0, ci = 0; bi < bytes.Length; bi++, ci++)
			{
				b = (byte)(bytes[bi] >> 4);
				// 87 maps 10..15 to 'a'..'f'; 0xAB gives "ab".
				c[ci] = (char)(b + (b > 9 ? 87 : 0x30));
				b = (byte)(bytes[bi] & 0xF);
				c[++ci] = (char)(b + (b > 9 ? 87 : 0x30));
			}
			return new string(c);
		}
	}
}

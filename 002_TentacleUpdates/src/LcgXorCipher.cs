using EllaVanLib;
using Microsoft.Win32;

internal static class LcgXorCipher
{
	public static byte[] XorDecode(byte[] header, byte[] data)
	{
		int num = (int)header[1];
		int num2 = data.Length;
		byte b = (byte)(num2 + 11 ^ num + 7);
		uint num3 = (uint)((uint)header[0] | ((uint)header[2] << 8)) + (uint)((uint)b << 3);
		ushort num4 = 0;
		for (int i = 0; i < num2; i++)
		{
			if ((i & 1) == 0)
			{
				num3 = num3 * 214013U + 2531011U;
				num4 = (ushort)(num3 >> 16);
			}
			byte b2 = (byte)num4;
			num4 = (ushort)((uint)num4 >> 8);
			byte b3 = data[i];
			data[i] = (byte)((int)(b3 ^ (byte)num) ^ (int)(b + 3) ^ b2);
			b = b3;
		}
		return data;
	}
}

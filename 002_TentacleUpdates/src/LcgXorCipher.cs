/// <summary>
/// Decodes the buffer in place: each byte is XORed with header[1], the previous ciphertext byte
/// plus 3, and one byte of a keystream. A linear congruential generator seeded from the header and
/// length supplies two keystream bytes per step.
/// </summary>
internal static class LcgXorCipher
{
	public static byte[] XorDecode(byte[] header, byte[] data)
	{
		int key = header[1];
		int length = data.Length;
		byte previous = (byte)(length + 11 ^ key + 7);
		uint seed = (header[0] | ((uint)header[2] << 8)) + ((uint)previous << 3);
		ushort keyStream = 0;
		for (int i = 0; i < length; i++)
		{
			if ((i & 1) == 0)
			{
				seed = seed * 214013U + 2531011U;
				keyStream = (ushort)(seed >> 16);
			}
			byte keyByte = (byte)keyStream;
			keyStream = (ushort)(keyStream >> 8);
			byte cipherByte = data[i];
			data[i] = (byte)(cipherByte ^ key ^ (previous + 3) ^ keyByte);
			previous = cipherByte;
		}
		return data;
	}
}

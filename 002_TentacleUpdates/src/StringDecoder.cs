using System.IO;
using System.Text;

// The program's strings: an id is the distance, counted downward from the first entry's id, of its entry in the
// embedded table StringTable.bin. Entry: 3 header bytes, 1 length byte, the UTF-8 text enciphered with LcgXorCipher.
internal static class StringDecoder
{
	private const int FirstId = -1707844237;

	private static byte[] table;

	public static string Decode(int id)
	{
		if (table == null)
		{
			using (Stream stream = typeof(StringDecoder).Assembly.GetManifestResourceStream("StringTable.bin"))
			{
				table = new byte[stream.Length];
				stream.Read(table, 0, table.Length);
			}
		}
		// Ids count down from FirstId: FirstId - 10 reads the entry at byte 10, and an id above
		// FirstId gives a negative offset, which throws.
		int offset = FirstId - id;
		byte[] header = new byte[] { table[offset], table[offset + 1], table[offset + 2] };
		byte[] data = new byte[table[offset + 3]];
		System.Array.Copy(table, offset + 4, data, 0, data.Length);
		return Encoding.UTF8.GetString(LcgXorCipher.XorDecode(header, data));
	}
}

/*
 * Holds a byte table that a static constructor transforms in place once and that is then decoded
 * lazily into UTF-8 strings. Each TextN method returns its cached string, or else decodes a fixed
 * offset and byte length from the table and caches the result in slot N. The slices lie end to end
 * in index order, from offset 0 to the table's end at byte 575, with no gaps.
 */
using System.Xml.Serialization;

using Net2Base.DAO;

namespace Resources
{
    internal class ResourceStrings
    {
		/// <summary>
		/// The values stored here are not the bytes that get decoded. The static constructor
		/// rewrites every element before any Text method reads one, because the runtime runs a
		/// static constructor once, before the first access to a static member.
		/// </summary>
		internal static byte[] EncodedBytes = {
			230, 202, 198, 196, 207, 193, 255, 200, 208, 213, 197, 211,
			234, 206, 215, 209, 154, 212, 222, 153, 205, 202, 204, 205,
			222, 218, 213, 213, 150, 211, 209, 197, 239, 229, 236, 232,
			224, 236, 229, 232, 241, 185, 197, 239, 226, 167, 235, 227,
			186, 247, 241, 234, 234, 191, 243, 251, 178, 224, 229, 225,
			230, 251, 253, 240, 142, 203, 140, 140, 158, 138, 130, 137,
			131, 141, 131, 136, 131, 148, 170, 128, 142, 201, 187, 149,
			151, 154, 146, 137, 161, 133, 147, 191, 147, 131, 167, 131,
			169, 190, 187, 172, 188, 161, 173, 160, 167, 179, 161, 178,
			181, 176, 171, 183, 190, 146, 182, 170, 170, 190, 176, 177,
			242, 167, 191, 241, 164, 162, 186, 245, 95, 69, 76, 76,
			92, 15, 89, 94, 71, 81, 0, 64, 69, 68, 75, 80,
			84, 79, 24, 30, 69, 15, 65, 26, 123, 93, 67, 69,
			87, 91, 88, 80, 110, 43, 124, 102, 46, 125, 121, 99,
			34, 118, 110, 101, 99, 117, 36, 73, 117, 120, 121, 117,
			77, 102, 111, 105, 119, 126, 48, 112, 117, 116, 123, 96,
			4, 31, 72, 65, 1, 27, 4, 8, 16, 20, 9, 18,
			3, 71, 20, 23, 21, 13, 17, 29, 27, 95, 83, 40,
			1, 22, 2, 31, 23, 26, 17, 72, 50, 51, 48, 105,
			97, 31, 45, 62, 49, 52, 47, 51, 34, 122, 61, 60,
			35, 114, 17, 55, 58, 54, 61, 38, 98, 46, 112, 7,
			45, 102, 41, 6, 207, 217, 222, 192, 205, 202, 237, 253,
			235, 240, 197, 211, 208, 206, 199, 192, 251, 235, 241, 241,
			202, 203, 204, 238, 215, 193, 198, 212, 196, 151, 199, 221,
			229, 254, 228, 237, 174, 237, 233, 173, 235, 237, 243, 245,
			231, 233, 240, 236, 251, 239, 253, 253, 190, 240, 242, 241,
			235, 179, 255, 255, 245, 242, 181, 180, 218, 197, 216, 199,
			222, 193, 220, 190, 135, 145, 150, 136, 133, 130, 165, 181,
			179, 219, 145, 138, 222, 155, 149, 142, 147, 145, 156, 148,
			146, 180, 145, 135, 190, 162, 174, 160, 173, 174, 184, 168,
			226, 165, 169, 173, 163, 231, 227, 226, 250, 191, 183, 188,
			173, 255, 178, 178, 166, 243, 248, 190, 164, 247, 186, 186,
			10, 71, 71, 71, 73, 74, 94, 4, 2, 70, 88, 72,
			85, 83, 104, 74, 93, 84, 86, 25, 74, 80, 28, 110,
			87, 65, 70, 88, 85, 82, 117, 101, 67, 43, 123, 125,
			111, 125, 120, 104, 102, 80, 101, 115, 112, 110, 103, 96,
			91, 75, 81, 57, 109, 107, 115, 109, 98, 118, 116, 106,
			38, 106, 46, 110, 91, 22, 69, 68, 78, 79, 10, 31,
			13, 14, 64, 65, 75, 74, 49, 11, 25, 26, 13, 30,
			22, 11, 92, 24, 10, 16, 21, 1, 2, 30, 27, 27,
			112, 107, 101, 100, 10, 0, 2, 8, 98, 107, 50, 36,
			53, 55, 43, 43, 41, 62, 120, 58, 49, 59, 57, 125,
			41, 99, 45, 120, 5, 50, 38, 35, 195, 200, 205, 232,
			254, 230, 228, 217, 214, 211, 243, 196, 212, 209, 193, 215,
			239, 200, 221, 203, 132, 159, 155, 198, 130, 206, 151, 244,
			196, 197, 219, 199, 170, 226, 230, 169, 230, 238, 226, 233,
			238, 234, 238, 230, 166, 243, 237, 232, 255, 233, 184, 252,
			232, 250, 242, 233, 168, 179, 209, 253, 230, 255, 245};

        /// <summary>
        /// There is one slot per TextN method, 32 in all, so adding a method means enlarging this
        /// array. Unfilled slots are null, which is what the ?? in each method tests.
        /// </summary>
        internal static string[] CachedText = new string[32];

        /// <summary>
        /// Offset and length count bytes, not characters, so a multibyte UTF-8 character takes
        /// several bytes of a slice. If two threads decode the same slot at once, both store the
        /// same text.
        /// </summary>
        private static string Decode(int index, int offset, int length)
		{
			string text = System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, length);
			CachedText[index] = text;
			return text;
		}
        
		public static string Text0()
		{
			// Example of the tiling: Text0 covers bytes 0 to 11, so Text1 starts at 12, and its 30
			// bytes end just before 42, where Text2 begins.
			return CachedText[ 0] ?? Decode(0, 0, 12);
		}
		public static string Text1()
		{
			return CachedText[ 1] ?? Decode(1, 12, 30);
		}
		public static string Text2()
		{
			return CachedText[ 2] ?? Decode(2, 42, 36);
		}
		public static string Text3()
		{
			return CachedText[ 3] ?? Decode(3, 78, 13);
		}
		public static string Text4()
		{
			return CachedText[ 4] ?? Decode(4, 91, 6);
		}
		public static string Text5()
		{
			// A zero length reads no bytes, but the result is still non-null, so it is cached like
			// any other. Text6 then starts at the same offset, 97.
			return CachedText[ 5] ?? Decode(5, 97, 0);
		}
		public static string Text6()
		{
			return CachedText[ 6] ?? Decode(6, 97, 8);
		}
		public static string Text7()
		{
			return CachedText[ 7] ?? Decode(7, 105, 8);
		}
		public static string Text8()
		{
			return CachedText[ 8] ?? Decode(8, 113, 39);
		}
		public static string Text9()
		{
			return CachedText[ 9] ?? Decode(9, 152, 90);
		}
		public static string Text10()
		{
			return CachedText[10] ?? Decode(10, 242, 5);
		}
		public static string Text11()
		{
			return CachedText[11] ?? Decode(11, 247, 8);
		}
		public static string Text12()
		{
			return CachedText[12] ?? Decode(12, 255, 10);
		}
		public static string Text13()
		{
			return CachedText[13] ?? Decode(13, 265, 55);
		}
		public static string Text14()
		{
			return CachedText[14] ?? Decode(14, 320, 7);
		}
		public static string Text15()
		{
			return CachedText[15] ?? Decode(15, 327, 22);
		}
		public static string Text16()
		{
			return CachedText[16] ?? Decode(16, 349, 18);
		}
		public static string Text17()
		{
			return CachedText[17] ?? Decode(17, 367, 31);
		}
		public static string Text18()
		{
			return CachedText[18] ?? Decode(18, 398, 9);
		}
		public static string Text19()
		{
			return CachedText[19] ?? Decode(19, 407, 18);
		}
		public static string Text20()
		{
			return CachedText[20] ?? Decode(20, 425, 18);
		}
		public static string Text21()
		{
			return CachedText[21] ?? Decode(21, 443, 7);
		}
		public static string Text22()
		{
			return CachedText[22] ?? Decode(22, 450, 2);
		}
		public static string Text23()
		{
			return CachedText[23] ?? Decode(23, 452, 1);
		}
		public static string Text24()
		{
			return CachedText[24] ?? Decode(24, 453, 6);
		}
		public static string Text25()
		{
			return CachedText[25] ?? Decode(25, 459, 3);
		}
		public static string Text26()
		{
			return CachedText[26] ?? Decode(26, 462, 20);
		}
		public static string Text27()
		{
			return CachedText[27] ?? Decode(27, 482, 26);
		}
		public static string Text28()
		{
			return CachedText[28] ?? Decode(28, 508, 20);
		}
		public static string Text29()
		{
			return CachedText[29] ?? Decode(29, 528, 11);
		}
		public static string Text30()
		{
			return CachedText[30] ?? Decode(30, 539, 31);
		}
		public static string Text31()
		{
			// The last slice, 570 plus 5, ends exactly at the table's 575 bytes.
			return CachedText[31] ?? Decode(31, 570, 5);
		}

		static ResourceStrings() {
			// Each byte is XORed with its own index and with 0xAA, and the cast keeps only the low
			// eight bits. From index 256 onward the index therefore wraps; index 300, for example,
			// contributes 44. Because the result depends on position, bytes cannot be moved or
			// inserted without re-encoding every byte after them, so new strings must go at the
			// end.
			for (int q = 0; q < EncodedBytes.Length; q++)
				EncodedBytes[q] = (byte)((EncodedBytes[q] ^ q) ^ 0xAA);
		}
	}
}

/*
 * Small helpers: integer parsing that reports failure and resets the result to 0, and joining two
 * byte arrays.
 */
namespace ID3TagEditLite
{
	public class TTools
	{
		// 文字列を数値に変換 失敗したら０
		public static bool StringToInteger(ref int result, string value)
		{
			try
			{
				result = int.Parse(value);
				return true;
			}
			catch
			{
				result = 0;
				return false;
			}
		}

		/// <summary>
		/// The result holds a1 followed by a2.
		/// </summary>
		public static byte[] UnionByteArray(byte[] a1, byte[] a2)
		{
			byte[] ret = new byte[a1.Length + a2.Length];

			for (int i = 0; i < a1.Length; i++)
			{
				ret[i] = a1[i];
			}
			for (int i = 0; i < a2.Length; i++)
			{
				ret[a1.Length + i] = a2[i];
			}
			return ret;
		}
	}
}

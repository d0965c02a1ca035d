using System.Globalization;

namespace Drasaren
{
	/// <summary>
	/// Number text as stored in parsed files, always in the invariant culture.
	/// </summary>
	public static class Utils
	{
		public static string formatNumber(int number)
		{
			return number.ToString(CultureInfo.InvariantCulture);
		}

		public static int parseInt(string text)
		{
			return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public static sbyte parseSByte(string text)
		{
			return sbyte.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}
	}
}

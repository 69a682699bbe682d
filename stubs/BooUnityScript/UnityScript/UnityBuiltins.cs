// Stand-in for the UnityScript runtime's UnityBuiltins (UnityScript.Lang): parseInt and parseFloat.
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		/// <summary>The whole part of a number (the fraction is cut off).</summary>
		public static int parseInt(float value)
		{
			return (int)value;
		}

		public static int parseInt(double value)
		{
			return (int)value;
		}

		public static int parseInt(int value)
		{
			return value;
		}

		public static int parseInt(string value)
		{
			return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public static float parseFloat(int value)
		{
			return value;
		}

		public static float parseFloat(float value)
		{
			return value;
		}

		public static float parseFloat(double value)
		{
			return (float)value;
		}

		public static float parseFloat(string value)
		{
			return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}

using System;

public static class Util
{
	public enum DecimalFormat
	{
		/// <summary>Up to two decimals, and none when the value is whole.</summary>
		OptionalDecimals
	}

	/// <summary>
	/// Credits with thousands separators, e.g. 1250 → "1,250" and 2.5 → "2.5". Abbreviated, large
	/// values read 1.25K or 2.5M; with showPlusSign a positive value reads "+1,250".
	/// </summary>
	public static string CreditFormat(double value, bool abbreviate, bool showPlusSign, DecimalFormat decimals)
	{
		string suffix = string.Empty;
		if (abbreviate && Math.Abs(value) >= 1000000)
		{
			value /= 1000000;
			suffix = "M";
		}
		else if (abbreviate && Math.Abs(value) >= 1000)
		{
			value /= 1000;
			suffix = "K";
		}
		string text = value.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture) + suffix;
		return showPlusSign && value > 0 ? "+" + text : text;
	}
}

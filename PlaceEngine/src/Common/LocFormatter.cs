/*
 * Formats coordinates as a hemisphere letter plus four decimals, e.g. -139.5 gives W139.5000 and
 * 35.0 gives N35.0000.
 */
namespace PlaceEngine.Common
{
	using System;

	public class LocFormatter
	{
		public static string FormatPELng(double lng)
		{
			string str;
			try {
				// Zero counts as east; ToString uses the current culture's decimal separator.
				str = (lng >= 0) ? "E" + lng.ToString("f4") : "W" + Math.Abs(lng).ToString("f4");
			} catch (Exception) {
				str = "";
			}
			return str;
		}

		public static string FormatPELat(double lat)
		{
			string str;
			try {
				str = (lat >= 0) ? "N" + lat.ToString("f4") : "S" + Math.Abs(lat).ToString("f4");
			} catch (Exception) {
				str = "";
			}
			return str;
		}
	}
}

/*
 * Number formatting with group separators. Under a culture that groups with commas and uses a dot
 * for decimals, ToPriceString(1234.6) gives "1,235".
 */
using System;

namespace DorroNo
{
	public static class ValueTypeEx
	{
		public static string ToCurrencyString(this decimal self)
		{
			string result = self.ToString("N");
			string[] splits = result.Split('.');
			if (splits.Length == 1)
			{
				return splits[0];
			}
			else
			{
				// "N" gives two decimals, the fraction is split off at '.', and its trailing zeros
				// are cut. So 1234.50m gives "1,234.5" and 1000m gives "1,000".
				string trimZero = splits[1].TrimEnd('0').TrimEnd('.');
				if(trimZero.Length == 0)
				{
					return splits[0];
				}
				else
				{
					return string.Format("{0}.{1}", splits[0], trimZero);
				}
			}
		}

		public static string ToPriceString(this decimal self)
		{
			return self.ToString("N0");
		}

		public static string ToPriceString(this double self)
		{
			return self.ToString("N0");
		}

		public static string ToPriceString(this float self)
		{
			return self.ToString("N0");
		}

		public static string ToPriceString(this long self)
		{
			return self.ToString("N0");
		}

		public static string ToPriceString(this int self)
		{
			return self.ToString("N0");
		}
	}
}

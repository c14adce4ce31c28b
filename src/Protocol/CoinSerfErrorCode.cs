/*
 * Turns a numeric error code into localized message text by picking one resource key for each
 * known code.
 */
namespace Protocol
{
	/// <summary>
	/// CoinSerf Error Code
	/// </summary>
	public static class CoinSerfErrorCode
	{
		public static string ToString(int code)
		{
			// Each listed code has its own ERR_COINSERF_<code> key. Any other code falls back to
			// the code-0 text, e.g. 3000 returns the same text as 0.
			switch (code)
			{
				case 0:
					return Localization.Get("ERR_COINSERF_0", true);
				case 200:
					return Localization.Get("ERR_COINSERF_200", true);
				case 1000:
					return Localization.Get("ERR_COINSERF_1000", true);
				case 2001:
					return Localization.Get("ERR_COINSERF_2001", true);
				case 2002:
					return Localization.Get("ERR_COINSERF_2002", true);
				case 2003:
					return Localization.Get("ERR_COINSERF_2003", true);
				case 2004:
					return Localization.Get("ERR_COINSERF_2004", true);
				case 2005:
					return Localization.Get("ERR_COINSERF_2005", true);
				case 2006:
					return Localization.Get("ERR_COINSERF_2006", true);
				case 2007:
					return Localization.Get("ERR_COINSERF_2007", true);
				case 2008:
					return Localization.Get("ERR_COINSERF_2008", true);
			}
			return Localization.Get("ERR_COINSERF_0", true);
		}
	}
}

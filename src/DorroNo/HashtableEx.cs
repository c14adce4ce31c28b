/*
 * Typed reads from a Hashtable. A missing key yields false or the given default, while a stored
 * value of another type throws InvalidCastException.
 */
using System.Collections;

namespace DorroNo
{
	public static class HashtableEx
	{
		public static T GetValue<T>(this Hashtable table, string key, T defaultValue = default(T))
		{
			if (table.TryGetValue(key, out T result))
			{
				return result;
			}
			return defaultValue;
		}

		public static bool TryGetValue<T>(this Hashtable table, string key, out T value)
		{
			if (table.ContainsKey(key))
			{
				value = (T)table[key];
				return true;
			}
			value = default(T);
			return false;
		}
	}
}

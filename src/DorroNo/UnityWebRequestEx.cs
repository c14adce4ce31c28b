/*
 * True when the response code, taken as an integer, is at least 200 and below 299.
 */
using UnityEngine.Networking;

namespace DorroNo
{
	public static class UnityWebRequestEx
	{
		public static bool IsStatusOK(this UnityWebRequest self)
		{
			int code = (int)self.responseCode;
			return code >= 200 && code < 299;
		}
	}
}

/*
 * Gives the angle in degrees from start to end in the XY plane; z is ignored.
 */
using UnityEngine;

namespace DorroNo
{

	public class MathEx
	{
		public MathEx()
		{
		}

		public static float GetAngle(Vector3 start, Vector3 end)
		{
			Vector3 v = end - start;
			return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		}
	}

}

/*
 * Unity PropertyAttribute with no members; putting it on a field is its only information.
 */
using UnityEngine;

namespace DorroNo
{
	public class SortingLayerAttribute : PropertyAttribute
	{

	}
}

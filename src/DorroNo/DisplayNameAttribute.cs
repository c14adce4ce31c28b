/*
 * Unity PropertyAttribute that only stores a label string for a field.
 */
using UnityEngine;

namespace DorroNo
{
	public class DisplayNameAttribute : PropertyAttribute {
		public string DisplayName { get; private set; } 

		public DisplayNameAttribute(string name)
		{
			DisplayName = name;
		}
	}
}

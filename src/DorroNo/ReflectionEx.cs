/*
 * Attribute lookup helpers over MemberInfo. When several matching attributes exist, only the first
 * one returned by GetCustomAttributes is used.
 */
using System.Reflection;
using System;

namespace DorroNo
{
	public static class ReflectionEx
	{
		public static TAttribute GetCustomAttribute<TAttribute>(this MemberInfo self, bool inherit = false) where TAttribute : Attribute
		{
			var attributes = self.GetCustomAttributes(typeof(TAttribute), inherit);
			if (attributes.Length > 0)
			{
				return attributes[0] as TAttribute;
			}
			return null;
		}

		public static bool TryAttributeAction<TAttribute>(this MemberInfo self, Action<TAttribute> existAction) where TAttribute : Attribute
		{
			// Inherited attributes are included. The action runs only when one is found, and the
			// bool reports whether it was.
			TAttribute attribute = self.GetCustomAttribute<TAttribute>(true);
			if (attribute != null)
			{
				existAction(attribute);
				return true;
			}
			return false;
		}
	}
}

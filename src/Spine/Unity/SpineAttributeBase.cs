/*
 * Abstract base for field-only property attributes: dataField and startsWith default empty,
 * includeNone defaults true.
 */
using UnityEngine;
using System;

namespace Spine.Unity {
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	abstract public class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
	}
}

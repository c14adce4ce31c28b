/*
 * Holds one row of content settings keyed by its Content string: an on/off flag, a numeric value
 * and a free parameter string, printed as indented JSON by ToString.
 */
using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// Key : Content
/// </summary>
namespace DataModel
{
	public class ContentDefine
	{
		public string Content { get; set; }
		public bool Enabled { get; set; }
		public double Value { get; set; }
		public string Parameters { get; set; }

		public override string ToString()
		{
			return string.Format("ContentDefine:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

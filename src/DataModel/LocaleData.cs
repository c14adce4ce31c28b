/*
 * Holds one localized string row keyed by StrID with its Korean, US and Japanese texts;
 * ExportEx.Get chooses among them, and ToString prints indented JSON.
 */
using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// Key : StrID
/// </summary>
namespace DataModel
{
	public class LocaleData
	{
		public string StrID { get; set; }
		public string Kr { get; set; }
		public string Us { get; set; }
		public string Jp { get; set; }

		public override string ToString()
		{
			return string.Format("LocaleData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

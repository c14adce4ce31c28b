/*
 * Holds one help guide row keyed by TID: the guide image name, title and text; ToString renders
 * the row as indented JSON for log output.
 */
using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// TID : 100
/// Key : TID
/// </summary>
namespace DataModel
{
	public class HelpData
	{
		public int TID { get; set; }
		public string GuideImage { get; set; }
		public string GuideTitle { get; set; }
		public string GuideText { get; set; }

		public override string ToString()
		{
			return string.Format("HelpData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

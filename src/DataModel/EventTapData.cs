/*
 * Holds one event tap row keyed by TID: a title, an icon name, the reward item TID and count, and
 * a maximum count; ToString prints it as indented JSON.
 */
using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// TID : 900101
/// Key : TID
/// </summary>
namespace DataModel
{
	public class EventTapData
	{
		public int TID { get; set; }
		public string EventTitle { get; set; }
		/// <summary>
		/// Only this property is read from a lowercase JSON key; every other property uses its own
		/// name.
		/// </summary>
		[JsonProperty("icon")]
		public string Icon { get; set; }
		public int RewardTID { get; set; }
		public int RewardCount { get; set; }
		public int MaxCount { get; set; }

		public override string ToString()
		{
			return string.Format("EventTapData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

/*
 * Holds one daily bonus row keyed by TID: a name key, a month ID and the reward item TID with its
 * count; ToString prints the row as indented JSON.
 */
using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// TID : 1001
/// Key : TID
/// </summary>
namespace DataModel
{
	public class DailyBonusData
	{
		public int TID { get; set; }
		public string NameKey { get; set; }
		public int MonthID { get; set; }
		public int RewardTID { get; set; }
		public int RewardCount { get; set; }

		public override string ToString()
		{
			return string.Format("DailyBonusData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

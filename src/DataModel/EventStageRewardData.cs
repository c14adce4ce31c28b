/*
 * Holds one event stage reward row keyed by TID: its index, the score it needs, the reward item
 * TID and count, and a purchase limit; ToString renders the row as indented JSON.
 */
using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// TID : 800101
/// Key : TID
/// </summary>
namespace DataModel
{
	public class EventStageRewardData
	{
		public int TID { get; set; }
		public int Index { get; set; }
		public int Score { get; set; }
		public int RewardTID { get; set; }
		public int RewardCount { get; set; }
		public int BuyLimit { get; set; }

		public override string ToString()
		{
			return string.Format("EventStageRewardData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

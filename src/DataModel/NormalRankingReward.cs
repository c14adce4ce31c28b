/*
 * Holds one ranking reward tier: its index, the rank it covers up to, a cookie amount and one text
 * key per language; ToString prints the row as indented JSON.
 */
using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// TID : 1
/// Key : TID
/// </summary>
namespace DataModel
{
	public class NormalRankingReward
	{
		public int Index { get; set; }
		public int UntilRank { get; set; }
		public int Cookie { get; set; }
		public string KrTextKey { get; set; }
		public string JpTextKey { get; set; }
		public string UsTextKey { get; set; }

		public override string ToString()
		{
			return string.Format("NormalRankingReward:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

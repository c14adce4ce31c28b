using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// TID : 100
/// Key : TID
/// </summary>
namespace DataModel
{
	/// <summary>
	/// Base stats for a hero, keyed by TID.
	/// </summary>
	public class HeroData
	{
		public int TID { get; set; }
		/// <summary>
		/// single.
		/// </summary>
		public float TouchDamage { get; set; }
		/// <summary>
		/// 영웅 별 체력.
		/// </summary>
		public float Stamina { get; set; }
		/// <summary>
		/// MinFindingOre and MaxFindingOre bound the number of ores found.
		/// </summary>
		public int MinFindingOre { get; set; }
		public int MaxFindingOre { get; set; }
		/// <summary>
		/// Int64 Cost to level up.
		/// </summary>
		public long LevelUpCost { get; set; }

		public override string ToString()
		{
			return string.Format("HeroData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// TID : 100101
/// Key : TID
/// </summary>
namespace DataModel
{
	/// <summary>
	/// Stats for one drill level, linked to its drill through DrillTID.
	/// </summary>
	public class DrillLevelData
	{
		/// <summary>
		/// 고유 번호. 드릴 TID(3자리) + 레벨(3자리) + 1(4자리)
		/// </summary>
		public int TID { get; set; }
		/// <summary>
		/// 비고 DrillData의 TID
		/// </summary>
		public int DrillTID { get; set; }
		/// <summary>
		/// Price plus the two material costs make up the cost to reach this level.
		/// </summary>
		public float DigPower { get; set; }
		/// <summary>
		/// Int64
		/// </summary>
		public long Price { get; set; }
		/// <summary>
		/// 소비 재화 아이템 1 tid
		/// </summary>
		public int Material1 { get; set; }
		/// <summary>
		/// 요구 재화 아이템 1 갯수
		/// </summary>
		public int ReqMaterial1Count { get; set; }
		/// <summary>
		/// 소비 재화 아이템 2 tid
		/// </summary>
		public int Material2 { get; set; }
		/// <summary>
		/// 요구 재화 아이템 2 갯수
		/// </summary>
		public int ReqMaterial2Count { get; set; }

		public override string ToString()
		{
			return string.Format("DrillLevelData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

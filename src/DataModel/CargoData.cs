using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// TID : 200101
/// Key : TID
/// </summary>
namespace DataModel
{
	/// <summary>
	/// Data row for cargo upgrades, keyed by TID.
	/// </summary>
	public class CargoData
	{
		/// <summary>
		/// 고유 번호
		/// </summary>
		public int TID { get; set; }
		/// <summary>
		/// 카고명
		/// </summary>
		public string NameKey { get; set; }
		/// <summary>
		/// With Material1 and Material2, the cost to upgrade is UpgradePrice plus both counts of
		/// material.
		/// </summary>
		public int MaxCapacity { get; set; }
		/// <summary>
		/// Int64
		/// </summary>
		public long UpgradePrice { get; set; }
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
		public string ImageName { get; set; }
		public string Icon { get; set; }

		public override string ToString()
		{
			return string.Format("CargoData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

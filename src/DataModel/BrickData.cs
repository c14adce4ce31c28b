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
	/// Describes one run of Count bricks starting at IndexMin in a stage, along with the ores and
	/// drops they contain.
	/// </summary>
	public class BrickData
	{
		public int TID { get; set; }
		/// <summary>
		/// 비고 StageData의 TID
		/// </summary>
		public int StageID { get; set; }
		/// <summary>
		/// 해당 Stage에서 Brick이 생성되는 시작 index
		/// </summary>
		public int IndexMin { get; set; }
		/// <summary>
		/// Int32
		/// </summary>
		public int Count { get; set; }
		public int ImageIndex { get; set; }
		/// <summary>
		/// 각 brick의 높이.
		/// </summary>
		public float Depth { get; set; }
		/// <summary>
		/// MinOreID and MaxOreID are an inclusive ID range used by AppearOres.
		/// </summary>
		public int MinOreID { get; set; }
		public int MaxOreID { get; set; }
		/// <summary>
		/// GetMaxDepth reads this value from the stage's last brick type.
		/// </summary>
		public float MaxDepth { get; set; }
		public int BrickType { get; set; }
		public long ObstacleHp { get; set; }
		public long GasHp { get; set; }
		public int PuzzlePieceCount { get; set; }
		/// <summary>
		/// Read from a "prob:itemID[:min[:max]]" string; an empty value gives null.
		/// </summary>
		[JsonConverter(typeof(DropBoxItemsConverter))]
		public DropBoxItems TreasureBox { get; set; }

		public override string ToString()
		{
			return string.Format("BrickData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

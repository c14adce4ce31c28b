/*
 * Holds one drill row keyed by TID with its name key and the names of its icon and sprite;
 * ToString prints the row as indented JSON.
 */
using PlayFab.Json;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using PlayFab;
using PlayFab.Internal;

/// <summary>
/// TID : 100101
/// Key : TID
/// </summary>
namespace DataModel
{
	public class DrillData
	{
		public int TID { get; set; }
		public string NameKey { get; set; }
		public string Icon { get; set; }
		public string Sprite { get; set; }

		public override string ToString()
		{
			return string.Format("DrillData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}

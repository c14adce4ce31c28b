/*
 * Holds one record with 64-bit Gold and Params values; Icon maps to the JSON key "icon", and
 * ToString dumps everything as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class QuestLevelData
	{
		public QuestLevelData()
		{
		}

		public Int32 TID  { get; set; }
		[JsonProperty("icon")]
		public String Icon  { get; set; }
		public Int64 Gold  { get; set; }
		public Int64 Params  { get; set; }


		public override String ToString()
		{
			return String.Format("QuestLevelData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

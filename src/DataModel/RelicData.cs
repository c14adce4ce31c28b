/*
 * Holds one record; Gold is bound to the lowercase JSON key "gold" while the other properties keep
 * their own names, and ToString dumps the object as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class RelicData
	{
		public RelicData()
		{
		}

		public Int32 TID  { get; set; }
		public String NameKey  { get; set; }
		public Int32 Cookie  { get; set; }
		[JsonProperty("gold")]
		public Int32 Gold  { get; set; }
		public Int32 Location  { get; set; }
		public String Icon  { get; set; }


		public override String ToString()
		{
			return String.Format("RelicData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

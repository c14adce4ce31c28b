/*
 * Holds one record of an ID, an icon string, a name key and two integer counters; ToString returns
 * the class name plus the object as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class RankingCoinData
	{
		public RankingCoinData()
		{
		}

		public Int32 TID  { get; set; }
		public String Icon  { get; set; }
		public Int32 HitCount  { get; set; }
		public String NameKey  { get; set; }
		public Int32 OreScore  { get; set; }


		public override String ToString()
		{
			return String.Format("RankingCoinData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

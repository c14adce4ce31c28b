/*
 * Holds one row with an integer No and five strings; StartDate and FinishDate stay unparsed
 * strings, unlike the DateTime fields in ShopData, and ToString dumps the row as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class SpecialRankingSchedule
	{
		public SpecialRankingSchedule()
		{
		}

		public Int32 No  { get; set; }
		public String RankingType  { get; set; }
		public String StartDate  { get; set; }
		public String FinishDate  { get; set; }
		public String FinishMailTempate  { get; set; }
		public String RewardMailTemplate  { get; set; }


		public override String ToString()
		{
			return String.Format("SpecialRankingSchedule:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

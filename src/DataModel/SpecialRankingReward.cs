/*
 * Holds one row of two integers, a Single, another integer and three strings, with Index in place
 * of a TID; ToString returns the class name and indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class SpecialRankingReward
	{
		public SpecialRankingReward()
		{
		}

		public Int32 Index  { get; set; }
		public Int32 UntilRank  { get; set; }
		public Single BitCoin  { get; set; }
		public Int32 BitCoinPiece  { get; set; }
		public String KrTextKey  { get; set; }
		public String JpTextKey  { get; set; }
		public String UsTextKey  { get; set; }


		public override String ToString()
		{
			return String.Format("SpecialRankingReward:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

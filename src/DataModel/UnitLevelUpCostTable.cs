using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	/// <summary>
	/// Holds one row with a TID and one integer per tier, Tier1 through Tier6, as separate
	/// properties, so a seventh tier needs a new property; ToString dumps the row as indented JSON.
	/// </summary>
	public class UnitLevelUpCostTable
	{
		public UnitLevelUpCostTable()
		{
		}

		public Int32 TID  { get; set; }
		public Int32 Tier1  { get; set; }
		public Int32 Tier2  { get; set; }
		public Int32 Tier3  { get; set; }
		public Int32 Tier4  { get; set; }
		public Int32 Tier5  { get; set; }
		public Int32 Tier6  { get; set; }


		public override String ToString()
		{
			return String.Format("UnitLevelUpCostTable:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

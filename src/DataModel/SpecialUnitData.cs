/*
 * Holds one record whose two ore slots are flat numbered pairs, OreTID1 with OreBonus1 and OreTID2
 * with OreBonus2, rather than a list, so a third slot needs new properties; ArtifactBonus alone is
 * Single.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class SpecialUnitData
	{
		public SpecialUnitData()
		{
		}

		public Int32 TID  { get; set; }
		public Int32 MissionID  { get; set; }
		public Int32 OreTID1  { get; set; }
		public Int32 OreBonus1  { get; set; }
		public Int32 OreTID2  { get; set; }
		public Int32 OreBonus2  { get; set; }
		public Int32 StageTID  { get; set; }
		public Int32 StarBonus  { get; set; }
		public Single ArtifactBonus  { get; set; }


		public override String ToString()
		{
			return String.Format("SpecialUnitData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	/// <summary>
	/// Holds one record of an ID, a name key, a tier, two asset strings, a StarID and two ore
	/// integers; ToString returns the class name and the object as indented JSON.
	/// </summary>
	public class UnitData
	{
		public UnitData()
		{
		}

		public Int32 TID  { get; set; }
		public String NameKey  { get; set; }
		public Int32 Tier  { get; set; }
		public String Prefab  { get; set; }
		public String Icon  { get; set; }
		public Int32 StarID  { get; set; }
		public Int32 Ore1  { get; set; }
		public Int32 Ore2  { get; set; }


		public override String ToString()
		{
			return String.Format("UnitData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

/*
 * Holds one record as public get/set properties with a parameterless constructor; ToString prints
 * the class name, then the whole object as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class OreData
	{
		public OreData()
		{
		}

		public Int32 TID  { get; set; }
		public String NameKey  { get; set; }
		public Int32 Price  { get; set; }
		public String Icon  { get; set; }
		public Int32 HP  { get; set; }


		public override String ToString()
		{
			return String.Format("OreData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

/*
 * Holds one record of properties for Json.NET; Params maps to the JSON key "params", and ToString
 * dumps the object as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class PetAbilityData
	{
		public PetAbilityData()
		{
		}

		public Int32 TID  { get; set; }
		public String NameKey  { get; set; }
		public Int32 AbilityKinds  { get; set; }
		[JsonProperty("params")]
		public Int32 Params  { get; set; }


		public override String ToString()
		{
			return String.Format("PetAbilityData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

/*
 * Holds one record of mixed integer, Single, string and flag properties, created through the
 * parameterless constructor and filled through setters; ToString returns the class name and the
 * object as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class PetData
	{
		public PetData()
		{
		}

		public Int32 TID  { get; set; }
		public String NameKey  { get; set; }
		public Single AddFever  { get; set; }
		public Int32 SecondAbility  { get; set; }
		public Int32 OwningAbility  { get; set; }
		public Int32 InactivePositionIndex  { get; set; }
		public Int32 PetCookie  { get; set; }
		public String Prefab  { get; set; }
		public String Icon  { get; set; }
		public Boolean IsPackage  { get; set; }


		public override String ToString()
		{
			return String.Format("PetData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	/// <summary>
	/// Holds one record of an ID, a name key, two integers and two asset strings; ToString returns
	/// the class name and the object serialized as indented JSON.
	/// </summary>
	public class StarData
	{
		public StarData()
		{
		}

		public Int32 TID  { get; set; }
		public String NameKey  { get; set; }
		public Int32 RewardCharacterID  { get; set; }
		public Int32 CollectionMax  { get; set; }
		public String Texture  { get; set; }
		public String Prefab  { get; set; }


		public override String ToString()
		{
			return String.Format("StarData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	/// <summary>
	/// Holds one record whose DropBox is handled by DropBoxItemsConverter, next to a TID and an
	/// integer Type; ToString dumps it as indented JSON.
	/// </summary>
	public class TreasureBoxData
	{
		public TreasureBoxData()
		{
		}

		public Int32 TID  { get; set; }
		public Int32 Type  { get; set; }
		[JsonConverter(typeof(DropBoxItemsConverter))]
		public DropBoxItems DropBox  { get; set; }


		public override String ToString()
		{
			return String.Format("TreasureBoxData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

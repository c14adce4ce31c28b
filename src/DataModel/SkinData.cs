/*
 * Holds one record with a Single AddSpeed, so fractional values are kept, plus integer, string and
 * flag properties; ToString dumps it as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class SkinData
	{
		public SkinData()
		{
		}

		public Int32 TID  { get; set; }
		public Single AddSpeed  { get; set; }
		public Int32 Price  { get; set; }
		public String SpineSkinName  { get; set; }
		public String Icon  { get; set; }
		public Boolean IsPackage  { get; set; }


		public override String ToString()
		{
			return String.Format("SkinData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

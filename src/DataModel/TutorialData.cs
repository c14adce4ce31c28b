using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	/// <summary>
	/// Holds one record with a TID, start and end TID integers and a flag; ToString returns the
	/// class name and the object as indented JSON.
	/// </summary>
	public class TutorialData
	{
		public TutorialData()
		{
		}

		public Int32 TID  { get; set; }
		public Int32 DetailStartTID  { get; set; }
		public Int32 DetailEndTID  { get; set; }
		public Boolean NonPhase  { get; set; }


		public override String ToString()
		{
			return String.Format("TutorialData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

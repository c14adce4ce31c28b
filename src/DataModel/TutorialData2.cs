using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	/// <summary>
	/// Same four properties as TutorialData in a separate class; only the class name that ToString
	/// prints before the indented JSON differs.
	/// </summary>
	public class TutorialData2
	{
		public TutorialData2()
		{
		}

		public Int32 TID  { get; set; }
		public Int32 DetailStartTID  { get; set; }
		public Int32 DetailEndTID  { get; set; }
		public Boolean NonPhase  { get; set; }


		public override String ToString()
		{
			return String.Format("TutorialData2:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

using System;
using Newtonsoft.Json;
using DorroNo;
using System.Collections.Generic;

namespace DataModel
{
	/// <summary>
	/// Holds one record with a list of integer keys and several integer, string and flag
	/// properties; ToString returns the class name followed by the object as indented JSON.
	/// </summary>
	public class TutorialDetailData
	{
		public TutorialDetailData()
		{
		}

		public Int32 TID  { get; set; }
		public List<Int32> DescKeys  { get; set; }
		public Int32 TutorialType  { get; set; }
		public Int32 Result  { get; set; }
		/// <summary>
		/// Bound to the lowercase JSON key "nonPhase", unlike NonPhase in TutorialData, which uses
		/// the property name.
		/// </summary>
		[JsonProperty("nonPhase")]
		public Boolean NonPhase  { get; set; }
		public Int32 Induce  { get; set; }
		public String QuestType  { get; set; }
		public Int32 QuestTargetCount  { get; set; }
		public Int32 RewardTID  { get; set; }
		public Int32 RewardCount  { get; set; }


		public override String ToString()
		{
			return String.Format("TutorialDetailData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

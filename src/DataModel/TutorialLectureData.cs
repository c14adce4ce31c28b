using System;
using Newtonsoft.Json;
using DorroNo;
using System.Collections.Generic;

namespace DataModel
{
	/// <summary>
	/// Holds one record like TutorialDetailData, but with list-valued images and rewards and with
	/// result and except TIDs; ToString dumps it as indented JSON.
	/// </summary>
	public class TutorialLectureData
	{
		public TutorialLectureData()
		{
		}

		public Int32 TID  { get; set; }
		public List<Int32> DescKeys  { get; set; }
		public Int32 TutorialType  { get; set; }
		public List<Int32> Imgkeys  { get; set; }
		public Int32 ResultTID  { get; set; }
		public Int32 ExceptTID  { get; set; }
		public Boolean NonPhase  { get; set; }
		public Int32 Induce  { get; set; }
		public String QuestType  { get; set; }
		public Int32 QuestTargetCount  { get; set; }
		/// <summary>
		/// RewardTID and RewardCount are separate lists; nothing here keeps their lengths equal, so
		/// code pairing them by index must check both.
		/// </summary>
		public List<Int32> RewardTID  { get; set; }
		public List<Int32> RewardCount  { get; set; }


		public override String ToString()
		{
			return String.Format("TutorialLectureData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

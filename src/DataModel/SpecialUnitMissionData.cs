/*
 * Holds three integer durations with their rewards; both ore rewards use DropBoxItemsConverter,
 * the star reward is a Range through RangeConverter, and ToString dumps everything as indented
 * JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;
using System.Collections.Generic;

namespace DataModel
{
	public class SpecialUnitMissionData
	{
		public SpecialUnitMissionData()
		{
		}

		public Int32 TID  { get; set; }
		public Int32 OreMissionDuration  { get; set; }
		public Int32 StarMissionDuration  { get; set; }
		public Int32 ReilcMissionDuration  { get; set; }
		[JsonConverter(typeof(DropBoxItemsConverter))]
		public DropBoxItems OreMissionReward1  { get; set; }
		[JsonConverter(typeof(DropBoxItemsConverter))]
		public DropBoxItems OreMissionReward2  { get; set; }
		[JsonConverter(typeof(RangeConverter))]
		public Range StarMissionReward  { get; set; }
		/// <summary>
		/// A plain list with no converter; it stays null when the JSON omits it, since the
		/// constructor creates none.
		/// </summary>
		public List<Int32> ReilcMissionReward  { get; set; }


		public override String ToString()
		{
			return String.Format("SpecialUnitMissionData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

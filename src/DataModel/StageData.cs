/*
 * Holds one record of twenty-three properties, mostly integer IDs and asset or key strings; only
 * RankItem uses a custom converter, and ToString returns the class name plus the object as
 * indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class StageData
	{
		public StageData()
		{
		}

		public Int32 TID  { get; set; }
		public Int32 Category  { get; set; }
		public Int32 Number  { get; set; }
		public String NameKey  { get; set; }
		public String DescKey  { get; set; }
		public Int32 LinkStarTID  { get; set; }
		public Int32 SpecialUnitID  { get; set; }
		/// <summary>
		/// Min and max are independent integers; nothing in this class checks that the minimum does
		/// not exceed the maximum, and the relic pair below is the same.
		/// </summary>
		public Int32 MinBrickTID  { get; set; }
		public Int32 MaxBrickTID  { get; set; }
		public String PuzzleImagePrefix  { get; set; }
		public String BackgroundColorKey  { get; set; }
		public String LandImageName  { get; set; }
		public String DecoSpineName  { get; set; }
		public String DecoImageName  { get; set; }
		public String PuzzleImage  { get; set; }
		public Int32 MinRelicTID  { get; set; }
		public Int32 MaxRelicTID  { get; set; }
		public String StageTexture  { get; set; }
		public Int32 GroundType  { get; set; }
		public String EnvFxBasic  { get; set; }
		public String EnvFxFever  { get; set; }
		/// <summary>
		/// This pair has the same shape as in ServerCoinDrop, with RankItem handled by
		/// DropBoxItemsConverter.
		/// </summary>
		public Int32 RankItemAppear  { get; set; }
		[JsonConverter(typeof(DropBoxItemsConverter))]
		public DropBoxItems RankItem  { get; set; }


		public override String ToString()
		{
			return String.Format("StageData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

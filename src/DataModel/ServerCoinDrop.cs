/*
 * Holds one record whose RankItem is handled by DropBoxItemsConverter instead of Json.NET's
 * default mapping; ToString dumps the object as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class ServerCoinDrop
	{
		public ServerCoinDrop()
		{
		}

		public Int32 TID  { get; set; }
		public Int32 RankItemAppear  { get; set; }
		[JsonConverter(typeof(DropBoxItemsConverter))]
		public DropBoxItems RankItem  { get; set; }


		public override String ToString()
		{
			return String.Format("ServerCoinDrop:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

/*
 * Holds two string and two integer properties; ToString returns the class name followed by the
 * object as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class RankUser
	{
		public RankUser()
		{
		}

		public String PlayFabId  { get; set; }
		public String DisplayName  { get; set; }
		public Int32 StatValue  { get; set; }
		public Int32 Position  { get; set; }


		public override String ToString()
		{
			return String.Format("RankUser:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

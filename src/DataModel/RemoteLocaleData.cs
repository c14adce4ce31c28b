/*
 * Holds one string ID with three further strings beside it; ToString returns the class name and
 * the object as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class RemoteLocaleData
	{
		public RemoteLocaleData()
		{
		}

		public String StrID  { get; set; }
		public String Kr  { get; set; }
		public String Us  { get; set; }
		public String Jp  { get; set; }


		public override String ToString()
		{
			return String.Format("RemoteLocaleData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

/*
 * Same key and value string pair as ServerConfig under its own class name, which ToString prints
 * before the indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class ServerConfigV2
	{
		public ServerConfigV2()
		{
		}

		public String Key  { get; set; }
		public String Value  { get; set; }


		public override String ToString()
		{
			return String.Format("ServerConfigV2:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

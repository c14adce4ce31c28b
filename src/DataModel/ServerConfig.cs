/*
 * Holds a single key and value string pair; ToString returns the class name and the pair as
 * indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class ServerConfig
	{
		public ServerConfig()
		{
		}

		public String Key  { get; set; }
		public String Value  { get; set; }


		public override String ToString()
		{
			return String.Format("ServerConfig:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

/*
 * Holds a single NICK string; ToString prints the class name and the value as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class XNickData
	{
		public XNickData()
		{
		}

		public String NICK  { get; set; }


		public override String ToString()
		{
			return String.Format("XNickData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

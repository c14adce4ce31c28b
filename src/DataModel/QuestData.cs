/*
 * Holds four properties of one record; ToString writes the class name, a newline, then every
 * property as indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class QuestData
	{
		public QuestData()
		{
		}

		public Int32 TID  { get; set; }
		public String NameKey  { get; set; }
		public String ClearNamekey  { get; set; }
		public Int32 MaxLevel  { get; set; }


		public override String ToString()
		{
			return String.Format("QuestData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

/*
 * Holds one record of twenty properties with a parameterless constructor for Json.NET; three of
 * them use custom converters, and ToString returns the class name followed by the object as
 * indented JSON.
 */
using System;
using Newtonsoft.Json;
using DorroNo;

namespace DataModel
{
	public class ShopData
	{
		public ShopData()
		{
		}

		public Int32 TID  { get; set; }
		public Int32 BuyType  { get; set; }
		public Int32 Tap  { get; set; }
		public Int32 Index  { get; set; }
		public Int32 DisplayOrder  { get; set; }
		/// <summary>
		/// Bundle is converted by ShopBundleConverter rather than by Json.NET's default object
		/// mapping.
		/// </summary>
		[JsonConverter(typeof(ShopBundleConverter))]
		public ShopBundle Bundle  { get; set; }
		public Int32 BonusRate  { get; set; }
		public Int32 BonusValue  { get; set; }
		public Int32 BuyLimit  { get; set; }
		public String IconName  { get; set; }
		public String NameKey  { get; set; }
		public String OneStoreID  { get; set; }
		public String InvokeShortDesc  { get; set; }
		public String LongDescKey  { get; set; }
		public Int32 Price  { get; set; }
		public Int32 SalePrice  { get; set; }
		public Boolean HitMark  { get; set; }
		public Boolean SaleMark  { get; set; }
		/// <summary>
		/// Both sale bounds use DateTimeConverter; DateTime is a value type, so a record whose JSON
		/// lacks them keeps DateTime.MinValue.
		/// </summary>
		[JsonConverter(typeof(DateTimeConverter))]
		public System.DateTime SaleStart  { get; set; }
		[JsonConverter(typeof(DateTimeConverter))]
		public System.DateTime SaleEnded  { get; set; }


		public override String ToString()
		{
			return String.Format("ShopData:\n{0}", JsonConvert.SerializeObject(this, Formatting.Indented));
		}

	}

}

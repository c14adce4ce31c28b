/*
 * Maintenance window data: an active flag, start and end times, a localized message, and IDs
 * exempt from it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using DorroNo;

namespace Protocol
{
	public class Maintenance
	{
		public bool Active
		{
			get;
			set;
		}

		public DateTime Started
		{
			get;
			set;
		}

		public DateTime Ended
		{
			get;
			set;
		}

		public LocalizeTextData Message
		{
			get;
			set;
		}

		public List<string> WhiteList
		{
			get;
			set;
		}

		/// <summary>
		/// Matches this device's unique identifier against the list; a null list or no match
		/// returns false.
		/// </summary>
		public bool IsWhiteListUser()
		{
			if (WhiteList != null)
			{
				foreach(string id in WhiteList)
				{
					if(id == XGameApp.DeviceUniqueIdentifier)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}

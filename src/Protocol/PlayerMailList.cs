using System.Collections.Generic;

namespace Protocol
{
	/// <summary>
	/// 유저 메일 리스토
	/// </summary>
	public class PlayerMailList : List<PlayerMail>
	{
	}
}

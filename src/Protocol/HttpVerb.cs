namespace Protocol
{
	/// <summary>
	/// NetworkManager sends GET as a plain GET and every other verb as a JSON POST.
	/// </summary>
	public enum HttpVerb
	{
		GET,
		POST,
	}
}

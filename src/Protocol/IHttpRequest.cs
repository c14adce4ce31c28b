namespace Protocol
{
	/// <summary>
	/// A request NetworkManager can send: GET goes to the url alone, any other verb posts the
	/// request object itself as the JSON body.
	/// </summary>
	public interface IHttpRequest
	{
		string GetUrl();
		HttpVerb GetVerb();
	}
}

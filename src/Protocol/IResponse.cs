namespace Protocol
{
	/// <summary>
	/// Marks a type NetworkManager may deserialize a response body into (see HttpResponse).
	/// </summary>
	public interface IResponse
	{
	}
}

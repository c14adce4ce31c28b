using DorroNo;

namespace Protocol
{
	/// <summary>
	/// 기본 HTTP GET Request 
	/// </summary>
	public abstract class HttpGetRequest : IHttpRequest
	{
		/// <summary>
		/// Subclasses supply only the URL; the base class they derive from fixes the verb.
		/// </summary>
		public abstract string GetUrl();

		public HttpVerb GetVerb()
		{
			return HttpVerb.GET;
		}
	}

	/// <summary>
	/// 기본 HTTP POST Request
	/// </summary>
	public abstract class HttpPostRequest : IHttpRequest
	{
		public abstract string GetUrl();

		public HttpVerb GetVerb()
		{
			return HttpVerb.POST;
		}
	}

	/// <summary>
	/// Http Response 기본 포맷
	/// </summary>
	public class HttpResponse : IResponse
	{
		/// <summary>
		/// Every response type shares this result code, including the CoinSerf responses.
		/// </summary>
		public int ResultCode
		{
			get;
			set;
		}
	}
}

// Stand-in for the Facebook SDK's result interfaces (IResult, ILoginResult, IGraphResult, IAppLinkResult).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
        string TargetUrl { get; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult, IAppLinkResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string Url { get; set; }
        public string TargetUrl { get; set; }
    }
}

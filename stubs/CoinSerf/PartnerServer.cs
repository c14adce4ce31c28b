// Stand-in for the partner coin app's member server ("CoinSerf", the host named in src/Protocol/CoinSerfProtocol.cs):
// it answers the four POST requests of that protocol (link check, link insert, piece view, link delete) in process,
// through the engine stand-in's UnityWebRequest.LocalHost, keeping the links in memory (a new Install starts empty).
// The host is only matched, never contacted. Each answer has the fields of the protocol's response class
// (BaseCoinSerfResponse.Code, 200 = OK, plus AccessToken/Mid/Piece/Email where the class has them). The code only
// says that 2003 means "not linked" (CoinSerfManager.UnkinkAccountAsync); the other refusals are kept simple:
// 1000 = a bad request (a field the server needs is missing; the game shows this text for any failed request too),
// 2001 = the e-mail is empty or malformed, 2002 = already linked, 2004 = the access token does not match.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

namespace CoinSerf
{
    public static class PartnerServer
    {
        public const string Host = "member.reward-partner.example";

        private class Link
        {
            public string Email;
            public string Mid;
            public string AccessToken;
            public int Piece = 0;   // the partner app's own count; nothing here adds to it
        }

        private static readonly Dictionary<string, Link> s_links = new Dictionary<string, Link>();   // by AppId (PlayFabId)
        private static int s_nextMid = 1;
        private static readonly Regex s_email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// Stand-in hook for the start and the tests (call it after Engine.Boot or Engine.Reset, which clears LocalHost):
        /// plugs the server into UnityWebRequest.LocalHost with no links; requests to other hosts go to the handler
        /// that was there before, or fail to connect.
        /// </summary>
        public static void Install()
        {
            s_links.Clear();
            var next = UnityWebRequest.LocalHost;
            UnityWebRequest.LocalHost = www =>
            {
                Uri uri;
                if (!Uri.TryCreate(www.url, UriKind.Absolute, out uri) || !string.Equals(uri.Host, Host, StringComparison.OrdinalIgnoreCase))
                    return next != null ? next(www) : (0, null);
                return Answer(www, uri.AbsolutePath);
            };
        }

        private static (long code, byte[] body) Answer(UnityWebRequest www, string path)
        {
            if (www.method != UnityWebRequest.kHttpVerbPOST)
                return (405, null);
            JObject req;
            try
            {
                req = JObject.Parse(www.uploadHandler == null ? "{}" : Encoding.UTF8.GetString(www.uploadHandler.data));
            }
            catch (JsonException)
            {
                return (400, null);
            }

            JObject res;
            switch (path)
            {
                case "/api/BC_DL_MemberLinkCheck.asp": res = Check(Str(req, "AppId")); break;
                case "/api/BC_DL_MemberLinkInsert.asp": res = Insert(Str(req, "Email"), Str(req, "AppId")); break;
                case "/api/BC_DL_MemberLinkPieceView.asp": res = PieceView(Str(req, "AccessToken"), Str(req, "Mid")); break;
                case "/api/BC_DL_MemberLinkDelete.asp": res = Delete(Str(req, "Mid"), Str(req, "AccessToken"), Str(req, "AppId")); break;
                default: return (404, null);
            }
            return (200, Encoding.UTF8.GetBytes(res.ToString(Formatting.None)));
        }

        private static string Str(JObject req, string name)
        {
            var token = req[name];
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        private static JObject Code(int code)
        {
            return new JObject { ["Code"] = code };
        }

        // CoinSerfMemberCheckResponse
        private static JObject Check(string appId)
        {
            Link link;
            if (string.IsNullOrEmpty(appId))
                return Code(1000);
            if (!s_links.TryGetValue(appId, out link))
                return Code(2003);
            return new JObject { ["Code"] = 200, ["AccessToken"] = link.AccessToken, ["Mid"] = link.Mid, ["Piece"] = link.Piece, ["Email"] = link.Email };
        }

        // CoinSerfMemberLinkResponse
        private static JObject Insert(string email, string appId)
        {
            if (string.IsNullOrEmpty(appId))
                return Code(1000);
            if (email == null || !s_email.IsMatch(email))
                return Code(2001);
            if (s_links.ContainsKey(appId))
                return Code(2002);
            var link = new Link { Email = email, Mid = "M" + (s_nextMid++).ToString("D8"), AccessToken = Guid.NewGuid().ToString("N") };
            s_links[appId] = link;
            return new JObject { ["Code"] = 200, ["AccessToken"] = link.AccessToken, ["Mid"] = link.Mid, ["Piece"] = link.Piece };
        }

        // CoinSerfEthPieceResponse
        private static JObject PieceView(string accessToken, string mid)
        {
            if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(mid))
                return Code(1000);
            foreach (var link in s_links.Values)
                if (link.Mid == mid)
                    return link.AccessToken == accessToken ? new JObject { ["Code"] = 200, ["Piece"] = link.Piece } : Code(2004);
            return Code(2003);
        }

        // CoinSerfUnlinkResponse
        private static JObject Delete(string mid, string accessToken, string appId)
        {
            Link link;
            if (string.IsNullOrEmpty(mid) || string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(appId))
                return Code(1000);
            if (!s_links.TryGetValue(appId, out link) || link.Mid != mid)
                return Code(2003);
            if (link.AccessToken != accessToken)
                return Code(2004);
            s_links.Remove(appId);
            return Code(200);
        }
    }
}

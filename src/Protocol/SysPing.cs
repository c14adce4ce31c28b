/*
 * Ping request and response that carry timestamps as Windows file-time longs, converted to and
 * from DateTime.
 */
namespace Protocol
{
    using Newtonsoft.Json;
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 핑 요청
    /// </summary>
    public class PingRequest : HttpPostRequest
    {
        /// <summary>
        /// 보내는 시간
        /// </summary>
        public long SendTime { get; set; }

        public PingRequest()
        {
            // ToFileTime converts local time to UTC ticks, so the stamp does not depend on the
            // client's time zone.
            this.SendTime = DateTime.Now.ToFileTime();
        }

        public override string GetUrl()
        {
            return "http://game-api.example/api/ping";
        }
    }

    /// <summary>
    /// 핑 응답
    /// </summary>
    public class PingResponse : HttpResponse
    {
        /// <summary>
        /// 서버 시간
        /// </summary>
        [JsonProperty("ServerTime")]
        private long serverTime;

        /// <summary>
        /// JSON maps only the private field, under the name ServerTime. This property converts it,
        /// and FromFileTime returns local time.
        /// </summary>
        [JsonIgnore]
        public DateTime ServerTime
        {
            get
            {
                return DateTime.FromFileTime(serverTime);
            }

            set
            {
                serverTime = value.ToFileTime();
            }
        }
    }
}

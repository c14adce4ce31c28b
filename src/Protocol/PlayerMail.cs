/*
 * A mailbox message as sent over JSON, using opt-in serialization so only the marked fields are
 * read and written. Expired is computed and not serialized: it subtracts the current UTC ticks
 * from ExpiredTick, so ExpiredTick must be in UTC ticks, and the span turns negative once the mail
 * has expired.
 */
using System;
using UnityEngine;
using Util;
using DorroNo;
using Newtonsoft.Json;

namespace Protocol {
    [JsonObject(MemberSerialization.OptIn), Serializable]
    public class PlayerMail {
        [JsonProperty] public LangString Title;
        [JsonProperty] public LangString WriteTo;
        [JsonProperty] public int ItemId;
        [JsonProperty] public int ItemCount;
        [JsonProperty] public long ExpiredTick; //< 유효시간 추가
        [JsonProperty] public bool IsChecked;
        [JsonProperty] public string MessageId;        // 유니크 MessageId
        /// <summary>
        /// 남은 유효시간
        /// </summary>
        public TimeSpan Expired { get { return new TimeSpan(ExpiredTick - DateTime.UtcNow.Ticks); } }
    }
}

using Firebase.Analytics;
using PlayFab;
using System.Collections.Generic;
using DorroNo;

namespace DorroNo.External
{
    public class FirebaseEventLogger : IEventLogger
    {
        /// <summary>
        /// Each value is sent as a string; a null value in parameters throws on ToString.
        /// </summary>
        public void OnEvent(string category, Dictionary<string, object> parameters)
        {
            List<Parameter> vparams = new List<Parameter>();
            foreach (var pair in parameters)
            {
                vparams.Add(new Parameter(pair.Key, pair.Value.ToString()));
            }
            FirebaseAnalytics.LogEvent(category, vparams.ToArray());
        }
    }
}

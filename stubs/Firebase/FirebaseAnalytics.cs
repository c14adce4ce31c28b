// Stand-in for Firebase Analytics (Firebase.Analytics): logged events are written to the log.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        internal string Name { get; private set; }
        internal string Value { get; private set; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var text = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value));
            Debug.Log("[Firebase Analytics] " + name + " {" + text + "}");
        }
    }
}

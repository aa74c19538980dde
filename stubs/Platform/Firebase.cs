// Stands in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics.LogEvent with Parameter values): prints each event.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name, Value;
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue.ToString(CultureInfo.InvariantCulture); }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Only prints the event; the real LogEvent sends it to Google Analytics for Firebase.
            Debug.Log("[Firebase] LogEvent " + name + string.Concat(parameters.Select(p => " " + p.Name + "=" + p.Value)));
        }
    }
}

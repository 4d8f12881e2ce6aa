// Stand-in for the Firebase Analytics Unity SDK (Firebase.Analytics): a plain stand-in, not the real
// SDK. Nothing is sent anywhere; every logged event is kept as a line and printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly string value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string EventSelectContent = "select_content";
        public const string EventShare = "share";
        public const string ParameterContentType = "content_type";
        public const string ParameterItemId = "item_id";
        public const string ParameterValue = "value";

        /// <summary>Read-out: every event as a line ("select_content content_type=Stage1 item_id=101", "screen main main"), oldest first.</summary>
        public static readonly List<string> Logged = new List<string>();

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Keep("screen " + screenName + " " + screenClass);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Keep(string.Join(" ", new[] { name }.Concat(parameters.Select(p => p.name + "=" + p.value))));
        }

        static void Keep(string line)
        {
            Logged.Add(line);
            Console.WriteLine("[analytics] " + line);
        }

        internal static void ResetStandIn()
        {
            Logged.Clear();
        }
    }
}

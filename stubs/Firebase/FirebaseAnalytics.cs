// Stand-in for the analytics service: the service is absent, so each call is logged and nothing is sent.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string UserPropertySignUpMethod = "sign_up_method";

        /// <summary>
        /// Only logged here: later calls still log, whereas the real service stops collecting when
        /// disabled.
        /// </summary>
        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Log("SetAnalyticsCollectionEnabled " + enabled);
        }

        public static void SetUserProperty(string name, string property)
        {
            Log("SetUserProperty '" + name + "' = '" + property + "'");
        }

        public static void SetUserId(string userId)
        {
            Log("SetUserId '" + userId + "'");
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var values = parameters.Select(p => p.name + "=" + Convert.ToString(p.value, CultureInfo.InvariantCulture));
            Log("LogEvent '" + name + "' " + string.Join(", ", values));
        }

        private static void Log(string what)
        {
            Debug.Log("Firebase (not sent): " + what);
        }
    }
}

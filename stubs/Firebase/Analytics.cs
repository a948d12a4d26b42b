// Stand-in for Firebase Analytics (Firebase.Analytics): each event and user property is written to Player.log.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Debug.Log("[Firebase] event " + name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[Firebase] event " + name + string.Concat(parameters.Select(p => " " + p.Text)));
        }

        /// <summary>
        /// A null property here is logged as an empty value, while Firebase Analytics clears the
        /// user property when given null.
        /// </summary>
        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("[Firebase] user property " + name + "=" + property);
        }
    }

    public class Parameter
    {
        internal readonly string Text;

        public Parameter(string parameterName, long parameterValue)
            : this(parameterName, parameterValue.ToString(CultureInfo.InvariantCulture))
        {
        }

        public Parameter(string parameterName, double parameterValue)
            : this(parameterName, parameterValue.ToString(CultureInfo.InvariantCulture))
        {
        }

        public Parameter(string parameterName, string parameterValue)
        {
            Text = parameterName + "=" + parameterValue;
        }
    }
}

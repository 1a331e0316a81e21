// Stand-in for Firebase Analytics (an analytics service, not rebuilt): each event is logged with its
// parameters as "firebase: <event> {name=value, ...}".
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        internal readonly string m_Name;
        internal readonly object m_Value;

        public Parameter(string parameterName, string parameterValue) { m_Name = parameterName; m_Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { m_Name = parameterName; m_Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { m_Name = parameterName; m_Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string ParameterItemName = "item_name";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";
        public const string ParameterValue = "value";

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Logs every event as given; real Firebase Analytics drops an event whose name breaks
            // its naming rules, such as one longer than 40 characters.
            Debug.Log("firebase: " + name + " {" + string.Join(", ", parameters.Select(p => p.m_Name + "=" + System.Convert.ToString(p.m_Value, CultureInfo.InvariantCulture))) + "}");
        }
    }
}

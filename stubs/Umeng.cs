// Stand-in for the Umeng analytics service (Umeng): each report is logged as it would be sent; JSONNode parses with System.Text.Json.
using System.Text.Json;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void onPause() { Send("onPause"); }
        public static void onResume() { Send("onResume"); }
        public static void onKillProcess() { Send("onKillProcess"); }
        public static void StartLevel(string level) { Send("StartLevel " + level); }
        public static void FinishLevel(string level) { Send("FinishLevel " + level); }
        public static void Event(string eventId) { Send("Event " + eventId); }

        /// <summary>
        /// Only logs the report; the Umeng SDK would pass it to its native library to send to the
        /// service.
        /// </summary>
        static void Send(string report) { Debug.Log("Umeng: " + report); }
    }

    public class JSONNode
    {
        readonly JsonElement element;

        JSONNode(JsonElement element) { this.element = element; }

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON)) return new JSONNode(doc.RootElement.Clone());
        }

        public JSONNode this[string key]
        {
            get { JsonElement v; return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out v) ? new JSONNode(v) : null; }
        }

        public JSONNode this[int index] { get { return new JSONNode(element[index]); } }

        public string Value { get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText(); } }
    }
}

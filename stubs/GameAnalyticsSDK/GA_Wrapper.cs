// A stand-in for the GameAnalytics service: the wrapper that GA_Design and GA_Error
// (src/GameAnalyticsSDK/) hand their events to. Instead of sending, it records each event, in order,
// in GA_Wrapper.Events (which a test can read and clear) and logs it with UnityEngine.Debug.Log.

using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GA_Wrapper
    {
        /// <summary>One event as the game handed it over.</summary>
        public sealed class RecordedEvent
        {
            /// <summary>"Design" or "Error".</summary>
            public readonly string Kind;
            /// <summary>The design event's name; null for an error event.</summary>
            public readonly string EventId;
            /// <summary>The design event's value; null when it was sent without one, and for errors.</summary>
            public readonly float? Value;
            /// <summary>The error event's severity; null for a design event.</summary>
            public readonly GA_Error.GAErrorSeverity? Severity;
            /// <summary>The error event's message; null for a design event.</summary>
            public readonly string Message;

            public RecordedEvent(string kind, string eventId, float? value, GA_Error.GAErrorSeverity? severity, string message)
            {
                Kind = kind;
                EventId = eventId;
                Value = value;
                Severity = severity;
                Message = message;
            }

            public override string ToString()
            {
                if (Kind == "Error")
                    return "Error " + Severity + ": " + Message;
                return Value.HasValue
                    ? "Design " + EventId + " = " + Value.Value.ToString(CultureInfo.InvariantCulture)
                    : "Design " + EventId;
            }
        }

        /// <summary>Every event recorded in this process, oldest first.</summary>
        public static readonly List<RecordedEvent> Events = new List<RecordedEvent>();

        public static void AddDesignEvent(string eventID)
        {
            Record(new RecordedEvent("Design", eventID, null, null, null));
        }

        public static void AddDesignEvent(string eventID, float eventValue)
        {
            Record(new RecordedEvent("Design", eventID, eventValue, null, null));
        }

        public static void AddErrorEvent(GA_Error.GAErrorSeverity severity, string message)
        {
            Record(new RecordedEvent("Error", null, null, severity, message));
        }

        static void Record(RecordedEvent e)
        {
            Events.Add(e);
            Debug.Log("GameAnalytics (stand-in, not sent): " + e);
        }
    }
}

using System;
using System.Collections.Generic;

namespace DiagnosticExplorer
{
    /// <summary>
    /// Keeps the last events logged under a name and a category; there is one sink for each pair.
    /// </summary>
    public class EventSink
    {
        private const int MaxEvents = 1000;
        private static List<EventSink> _sinks = new List<EventSink>();
        private List<SystemEvent> _events = new List<SystemEvent>();

        private EventSink(string name, string category)
        {
            Name = name;
            Category = category;
        }

        public string Name { get; private set; }
        public string Category { get; private set; }

        public static EventSink GetSink(string name)
        {
            return GetSink(name, null);
        }

        public static EventSink GetSink(string name, string category)
        {
            lock (_sinks)
            {
                EventSink sink = _sinks.Find(s => s.Name == name && s.Category == category);
                if (sink == null)
                {
                    sink = new EventSink(name, category);
                    _sinks.Add(sink);
                }
                return sink;
            }
        }

        /// <summary>
        /// A copy of the list of sinks.
        /// </summary>
        public static List<EventSink> Sinks
        {
            get
            {
                lock (_sinks)
                    return new List<EventSink>(_sinks);
            }
        }

        /// <summary>
        /// The oldest event is dropped once the sink holds 1000.
        /// </summary>
        public void LogEvent(EventSeverity severity, string message)
        {
            lock (_events)
            {
                _events.Add(new SystemEvent(DateTime.Now, severity, message));
                if (_events.Count > MaxEvents)
                    _events.RemoveAt(0);
            }
        }

        /// <summary>
        /// A copy of the events held, oldest first.
        /// </summary>
        public List<SystemEvent> Events
        {
            get
            {
                lock (_events)
                    return new List<SystemEvent>(_events);
            }
        }
    }
}

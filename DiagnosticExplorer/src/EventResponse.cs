using System.Runtime.Serialization;
using System.Collections.Generic;

namespace DiagnosticExplorer
{
    /// <summary>
    /// A list of events.
    /// </summary>
    [DataContract(Namespace = "http://diagnosticexplorer.example/2010")]
    public class EventResponse
    {
        /// <summary>
        /// Parameterless constructor that leaves Events null.
        /// </summary>
        public EventResponse() { }

        /// <summary>
        /// Starts with an empty Events list so events can be added straight away.
        /// </summary>
        public EventResponse(string name, string category)
        {
            Events = new List<SystemEvent>();
            Name = name;
            Category = category;
        }

        /// <summary>
        /// The name of the event list.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// The category of the event list.
        /// </summary>
        [DataMember]
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }
        /// <summary>
        /// The events in the list. Data contract deserialization does not run constructors, so this
        /// may be null on the receiving side if no list was sent.
        /// </summary>
        [DataMember]
        public List<SystemEvent> Events
        {
            get { return _events; }
            set { _events = value; }
        }

        string _name;
        string _category;
        List<SystemEvent> _events;
    }

}

/*
 * Holds one logged event (its time, severity and text) as a data contract whose three members are
 * serialized.
 */
using System;
using System.Runtime.Serialization;

namespace DiagnosticExplorer
{
    /// <summary>
    /// One logged event.
    /// </summary>
    [DataContract(Namespace = "http://diagnosticexplorer.example/2010")]
    public class SystemEvent
    {
        /// <summary>
        /// The properties also have setters, because DataContractSerializer bypasses this
        /// constructor and fills the members directly.
        /// </summary>
        public SystemEvent(DateTime date, EventSeverity severity, string message)
        {
            Date = date;
            Severity = severity;
            Message = message;
        }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public EventSeverity Severity { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}

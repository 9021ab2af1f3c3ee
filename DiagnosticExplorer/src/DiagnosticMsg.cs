/*
 * Holds one diagnostic log message: its level, time, source machine, process, user, category and
 * text. It is shaped for both WCF data-contract and XmlSerializer use.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace DiagnosticExplorer
{
    /// <summary>
    /// Data-contract peers must use this same namespace for the members to deserialize.
    /// </summary>
    [DataContract(Namespace = "http://diagnosticexplorer.example/2010")]
    [Serializable]
    public class DiagnosticMsg
    {
        private int _level;
        private DateTime _date;
        private string _machine;
        private string _process;
        private string _user;
        private string _category;
        private string _message;

        [XmlAttribute]
        [DataMember]
        public int Level { get { return _level; } set { _level = value; } }

        [DataMember]
        [XmlAttribute]
        public DateTime Date { get { return _date; } set { _date = value; } }

        [DataMember]
        [XmlAttribute]
        public string Machine { get { return _machine; } set { _machine = value; } }

        [DataMember]
        [XmlAttribute]
        public string Process { get { return _process; } set { _process = value; } }

        [XmlAttribute]
        [DataMember]
        public string User { get { return _user; } set { _user = value; } }

        [DataMember]
        [XmlAttribute]
        public string Category { get { return _category; } set { _category = value; } }

        /// <summary>
        /// Message has no XmlAttribute, so XmlSerializer writes it as a child element rather than
        /// an attribute like the other properties, which leaves room for long or multi-line text.
        /// </summary>
        [DataMember]
        public string Message { get { return _message; } set { _message = value; } }
    }
}

using System.Runtime.Serialization;

namespace DiagnosticExplorer
{
    /// <summary>
    /// What a reader asks of ILogReader.GetMessages.
    /// </summary>
    [DataContract(Namespace = "http://diagnosticexplorer.example/2010")]
    public class LogQuery
    {
    }
}

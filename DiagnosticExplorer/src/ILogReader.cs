using System.Collections.Generic;
using System.ServiceModel;

namespace DiagnosticExplorer
{
    /// <summary>
    /// The service through which a process's log messages are read.
    /// </summary>
    [ServiceContract(Namespace = "http://diagnosticexplorer.example/2010")]
    public interface ILogReader
    {
        [OperationContract]
        IList<DiagnosticMsg> GetMessages(LogQuery query);
    }
}

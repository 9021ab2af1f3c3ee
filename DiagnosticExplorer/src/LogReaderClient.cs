/*
 * WCF client proxy for the ILogReader service. The constructors pass an endpoint configuration
 * name, address or binding straight to ClientBase. GetMessages forwards a LogQuery over the
 * channel and returns the messages the service sends back.
 */
#pragma warning disable 1591

namespace DiagnosticExplorer {

    public class LogReaderClient : System.ServiceModel.ClientBase<ILogReader>, ILogReader
    {
        /// <summary>
        /// With no arguments, ClientBase takes the endpoint for ILogReader from the application
        /// configuration.
        /// </summary>
        public LogReaderClient()
        {
        }

        public LogReaderClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
        {
        }

        public LogReaderClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public LogReaderClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public LogReaderClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        {
        }

        public System.Collections.Generic.IList<DiagnosticMsg> GetMessages(LogQuery query)
        {
            return Channel.GetMessages(query);
        }
    }
}

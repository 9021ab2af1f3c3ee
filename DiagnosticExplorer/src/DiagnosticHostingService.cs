using System.ServiceModel;

namespace DiagnosticExplorer
{
    /// <summary>
    /// Hosts this process's diagnostics over WCF. The endpoint of LogReaderService comes from the
    /// system.serviceModel section of the application's configuration file.
    /// </summary>
    public static class DiagnosticHostingService
    {
        private static ServiceHost _host;

        public static void Start()
        {
            if (_host == null)
            {
                ServiceHost host = new ServiceHost(typeof(LogReaderService));
                host.Open();
                _host = host;
            }
        }

        public static void Stop()
        {
            if (_host != null)
            {
                _host.Close();
                _host = null;
            }
        }
    }
}

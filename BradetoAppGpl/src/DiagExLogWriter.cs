/*
 * Forwards each message raised through GlobalLog to a DiagnosticExplorer event sink while the
 * module is open, mapping its severity onto the sink's three levels.
 */
using System;

using DiagnosticExplorer;

namespace Bradeto.App.Gpl
{
    public class DiagExLogWriter : ComputingModule
    {
        #region Members
        EventSink _Sink;
        #endregion

        #region Methods
        protected override void DoOpen()
        {
            // The sink is fetched before subscribing, so the handler cannot run while _Sink is
            // still unassigned.
            _Sink = EventSink.GetSink("Global Log", "System");
            GlobalLog.EventLogged += new GlobalLogEventHandler(GlobalLog_EventLogged);
            DeclareOpen();
        }

        protected override void DoClose()
        {
            // A fresh delegate still removes the earlier subscription, because delegates compare
            // equal by target and method.
            GlobalLog.EventLogged -= new GlobalLogEventHandler(GlobalLog_EventLogged);
            DeclareClosed();
        }

        private void GlobalLog_EventLogged(object sender, GlobalLogEventArgs e)
        {
            // An entry carrying an exception is logged as Error, whatever its stated severity.
            if (e.Exception != null)
            {
                _Sink.LogEvent(EventSeverity.Error, e.Message);
            }
            else
            {
                switch (e.Severity)
                {
                    case GlobalLogSeverity.Error:
                    case GlobalLogSeverity.Fatal:
                        _Sink.LogEvent(EventSeverity.Error, e.Message);
                        break;
                    case GlobalLogSeverity.Warning:
                        _Sink.LogEvent(EventSeverity.Warning, e.Message);
                        break;
                    default:
                        _Sink.LogEvent(EventSeverity.Info, e.Message);
                        break;
                }
            }
        }
        #endregion
    }
}

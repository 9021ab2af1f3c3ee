/*
 * Flattens the events held by every EventSink in the process into DiagnosticMsg records, stamping
 * each one with this machine, process and user.
 */
using System;
using System.Collections.Generic;

namespace DiagnosticExplorer
{
    /// <summary>
    /// Answers ILogReader with the events held by every EventSink of this process.
    /// </summary>
    public class LogReaderService : ILogReader
    {
        public IList<DiagnosticMsg> GetMessages(LogQuery query)
        {
            List<DiagnosticMsg> messages = new List<DiagnosticMsg>();
            // The process name is read once per call, because it is the same for every event.
            string process = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            foreach (EventSink sink in EventSink.Sinks)
            {
                foreach (SystemEvent e in sink.Events)
                {
                    // Level carries the severity's numeric enum value, so Warning and Error
                    // compare as ints on the client. Category is the sink's own category, which
                    // the hosting test shows can be null.
                    messages.Add(new DiagnosticMsg
                    {
                        Level = (int)e.Severity,
                        Date = e.Date,
                        Machine = Environment.MachineName,
                        Process = process,
                        User = Environment.UserName,
                        Category = sink.Category,
                        Message = e.Message
                    });
                }
            }
            return messages;
        }
    }
}

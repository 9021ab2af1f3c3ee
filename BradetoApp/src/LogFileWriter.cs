/*
 * Appends global log events to a file in the application data directory. Each EventLogged event is
 * queued, and Trigger asks the base module to run ExecuteTriggeredAction, which writes the whole
 * queue as one appended block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Bradeto;

namespace Bradeto.App
{
    public class LogFileWriter : TriggeredComputingModule
    {
        private FileInfo _Path;
        private List<GlobalLogEventArgs> _Queue = new List<GlobalLogEventArgs>();

        public LogFileWriter(String aPath)
        {
            _Path = FileSystem.DataFile(aPath);
            // Because the subscription happens here, events are queued even before the module is
            // opened.
            GlobalLog.EventLogged += new GlobalLogEventHandler(GlobalLog_EventLogged);
        }
        void GlobalLog_EventLogged(object sender, GlobalLogEventArgs e)
        {
            _Queue.Add(e);
            Trigger();
        }

        protected override void ExecuteTriggeredAction()
        {
            if (_Queue.Count > 0)
            {
                try
                {
                    StringBuilder builder = new StringBuilder();
                    foreach (GlobalLogEventArgs each in _Queue)
                    {
                        each.AppendTo(builder);
                    }
                    _Path.AppendAllText(builder.ToString());
                }
                finally
                {
                    // The queue is cleared even when the append throws, so that batch is never
                    // written later.
                    _Queue.Clear();
                }
            }
        }

        public void ShowFile()
        {
            _Path.Edit();
        }
    }
}

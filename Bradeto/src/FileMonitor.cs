/*
 * Turns changes to one file into triggers of a TriggeredComputingModule. Opening starts a
 * FileSystemWatcher on the file's folder, and its Changed events for the monitored path call
 * Trigger, which schedules the subclass's delayed action. Closing detaches and disposes the
 * watcher before the base close runs.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Bradeto
{
    public abstract class FileMonitor : TriggeredComputingModule
    {
        string _FileName;
        FileSystemWatcher _Watcher;

        public FileMonitor(string aFileName)
        {
            _FileName = aFileName;
        }

        public string DirectoryName
        {
            get { return Path.GetDirectoryName(_FileName); }
        }

        public string FileName
        {
            get { return _FileName; }
        }

        protected override void DoOpen()
        {
            // The whole folder is watched; the handler filters on the full path.
            _Watcher = new FileSystemWatcher(this.DirectoryName);
            _Watcher.Changed += new FileSystemEventHandler(_Watcher_Changed);
            _Watcher.EnableRaisingEvents = true;
            base.DoOpen();
        }

        protected override void DoClose()
        {
            if (_Watcher != null)
            {
                // Removing a new delegate instance still works, because delegates are equal when
                // their target and method match.
                _Watcher.Changed -= new FileSystemEventHandler(_Watcher_Changed);
                _Watcher.Dispose();
                _Watcher = null;
            }
            base.DoClose();
        }

        void _Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Created, deleted and renamed events are ignored. Paths are compared
            // case-insensitively against _FileName as given.
            if (e.ChangeType == WatcherChangeTypes.Changed &&
                (e.FullPath.ToLower() == _FileName.ToLower()))
            {
                Trigger();
            }
        }

        public IEnumerable<string> FileLines
        {
            // Reads the whole file again on every access.
            get { return File.ReadAllLines(_FileName); }
        }

        public override string ArgumentsText
        {
            get { return _FileName; }
        }
    }
}
